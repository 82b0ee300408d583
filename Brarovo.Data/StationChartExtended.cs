/*
 * Chart from AbstractProductChart shaped like StationChart. It adds a decimal ProducYield next to
 * the amount and keeps a list of StationChartItemExtended rows instead of StationChartItem.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("StationChartExtended")]
    public class StationChartExtended : AbstractProductChart
    {
	    #region Fields declaration

	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private decimal amount;
	    /// <summary>
	    /// Stored as given; nothing here ties it to amount or to the rows.
	    /// </summary>
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private decimal producYield;
	    /// <summary>
	    /// Readonly and exposed as the live list. Adding a row does not set that row's
	    /// AssemblyChartExtended or Chart.
	    /// </summary>
	    [global::Brarovo.Framework.Data.NotNullFieldAttribute()]
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private readonly global::System.Collections.Generic.List<StationChartItemExtended> items = new global::System.Collections.Generic.List<StationChartItemExtended>();

	    #endregion

	    protected StationChartExtended()
	    {}

	    public StationChartExtended(global::System.Guid id, global::System.Nullable<global::System.DateTime> dateFrom, global::System.Nullable<global::System.DateTime> dateTo, Product product, decimal amount, decimal producYield)
		    : base(id, dateFrom, dateTo, product)
	    {
		    this.amount = amount;
		    this.producYield = producYield;
	    }

	    /// <summary>
	    /// No date range: only amount and producYield are set here.
	    /// </summary>
	    public StationChartExtended(global::System.Guid id, Product product, decimal amount, decimal producYield)
		    : base(id, product)
	    {
		    this.amount = amount;
		    this.producYield = producYield;
	    }

	    #region Properties

	    public global::System.Collections.Generic.List<StationChartItemExtended> Items
	    {
		    get { return this.items; }
	    }

	    public decimal Amount
	    {
		    get { return this.amount; }
		    set { this.amount = value; }
	    }

	    public decimal ProducYield
	    {
		    get { return this.producYield; }
		    set { this.producYield = value; }
	    }

	    #endregion

	}
}
