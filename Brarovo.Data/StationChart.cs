/*
 * Product chart from AbstractProductChart that adds a decimal amount and an owned list of
 * StationChartItem rows.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("StationChart")]
    public class StationChart : AbstractProductChart
    {
	    #region Fields declaration

	    /// <summary>
	    /// Both public constructors set it; only the protected one leaves it at 0.
	    /// </summary>
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private decimal amount;
	    /// <summary>
	    /// Readonly and created with the object, and Items returns the live list. Adding a row does
	    /// not set its AssemblyChart, so callers link both sides.
	    /// </summary>
	    [global::Brarovo.Framework.Data.NotNullFieldAttribute()]
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private readonly global::System.Collections.Generic.List<StationChartItem> items = new global::System.Collections.Generic.List<StationChartItem>();

	    #endregion

	    protected StationChart()
	    {}

	    public StationChart(global::System.Guid id, global::System.Nullable<global::System.DateTime> dateFrom, global::System.Nullable<global::System.DateTime> dateTo, Product product, decimal amount)
		    : base(id, dateFrom, dateTo, product)
	    {
		    this.amount = amount;
	    }

	    /// <summary>
	    /// Omits dateFrom and dateTo, leaving them to the base constructor.
	    /// </summary>
	    public StationChart(global::System.Guid id, Product product, decimal amount)
		    : base(id, product)
	    {
		    this.amount = amount;
	    }

	    #region Properties

	    public global::System.Collections.Generic.List<StationChartItem> Items
	    {
		    get { return this.items; }
	    }

	    public decimal Amount
	    {
		    get { return this.amount; }
		    set { this.amount = value; }
	    }

	    #endregion

	}
}
