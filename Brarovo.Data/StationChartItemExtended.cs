/*
 * Row of a StationChartExtended that holds two chart references and three optional "full" amounts
 * alongside the base in, middle and out amounts. assemblyChartExtended is required and guarded by
 * its setter, while chart is optional and unchecked. Nothing in this class keeps the two
 * references equal or derives the full amounts from the base ones.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("StationChartItemExtended")]
    public class StationChartItemExtended : AbstractProductChartItem
    {
	    #region Fields declaration

	    [global::Brarovo.Framework.Data.NotNullFieldAttribute()]
	    private StationChartExtended assemblyChartExtended;
	    /// <summary>
	    /// Separate from assemblyChartExtended: it can point to a different chart or be null.
	    /// </summary>
	    private StationChartExtended chart;
	    /// <summary>
	    /// Nullable, so null means no value rather than 0. Only the long constructor or the
	    /// property sets it, and likewise for the middle and out versions.
	    /// </summary>
	    private global::System.Nullable<decimal> amountInFull;
	    private global::System.Nullable<decimal> amountMiddleFull;
	    private global::System.Nullable<decimal> amountOutFull;

	    #endregion

	    protected StationChartItemExtended()
	    {}

	    public StationChartItemExtended(global::System.Guid id, double sortWeight, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut, StationChartExtended assemblyChartExtended, StationChartExtended chart, global::System.Nullable<decimal> amountInFull, global::System.Nullable<decimal> amountMiddleFull, global::System.Nullable<decimal> amountOutFull)
		    : base(id, sortWeight, product, amountIn, amountMiddle, amountOut)
	    {
		    this.assemblyChartExtended = assemblyChartExtended;
		    this.chart = chart;
		    this.amountInFull = amountInFull;
		    this.amountMiddleFull = amountMiddleFull;
		    this.amountOutFull = amountOutFull;
	    }

	    /// <summary>
	    /// Short form that sets only the required chart; chart and the three full amounts stay
	    /// null.
	    /// </summary>
	    public StationChartItemExtended(global::System.Guid id, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut, StationChartExtended assemblyChartExtended)
		    : base(id, product, amountIn, amountMiddle, amountOut)
	    {
		    this.assemblyChartExtended = assemblyChartExtended;
	    }

	    #region Properties

	    public StationChartExtended AssemblyChartExtended
	    {
		    get { return this.assemblyChartExtended; }
		    // Throws ArgumentNullException on null, while the constructors store their argument
		    // without this check.
		    set 
		    {
			    if (null == value)
			    {
				    throw new global::System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
			    }
			    this.assemblyChartExtended = value; 
		    }
	    }

	    /// <summary>
	    /// Accepts null, unlike AssemblyChartExtended.
	    /// </summary>
	    public StationChartExtended Chart
	    {
		    get { return this.chart; }
		    set { this.chart = value; }
	    }

	    public global::System.Nullable<decimal> AmountInFull
	    {
		    get { return this.amountInFull; }
		    set { this.amountInFull = value; }
	    }

	    public global::System.Nullable<decimal> AmountMiddleFull
	    {
		    get { return this.amountMiddleFull; }
		    set { this.amountMiddleFull = value; }
	    }

	    public global::System.Nullable<decimal> AmountOutFull
	    {
		    get { return this.amountOutFull; }
		    set { this.amountOutFull = value; }
	    }

	    #endregion

	}
}
