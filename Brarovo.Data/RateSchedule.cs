/*
 * Holds a replaceable set of Rate objects.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("RateSchedule")]
    public class RateSchedule
    {
	    #region Fields declaration

	    /// <summary>
	    /// Unlike Rate.intervals, this starts null and is replaced wholesale through the setter, so
	    /// readers must handle null.
	    /// </summary>
	    private global::System.Collections.Generic.HashSet<Rate> rates;

	    #endregion

	    #region Properties

	    public global::System.Collections.Generic.HashSet<Rate> Rates
	    {
		    get { return this.rates; }
		    set { this.rates = value; }
	    }

	    #endregion

		public RateSchedule()
		{}

	}
}
