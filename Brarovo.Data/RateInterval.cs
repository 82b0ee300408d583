/*
 * Mutable holder for one time window: a WeekDays value with begin and end times.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("RateInterval")]
    public class RateInterval
    {
	    #region Fields declaration

	    /// <summary>
	    /// Nothing here checks that begin comes before end, so an inverted window is stored as
	    /// given.
	    /// </summary>
	    private WeekDays dayOfWeek;
	    private DayTime begin;
	    private DayTime end;

	    #endregion

	    public RateInterval()
	    {}

	    public RateInterval(WeekDays dayOfWeek, DayTime begin, DayTime end)
	    {
		    this.dayOfWeek = dayOfWeek;
		    this.begin = begin;
		    this.end = end;
	    }

	    #region Properties

	    public WeekDays DayOfWeek
	    {
		    get { return this.dayOfWeek; }
		    set { this.dayOfWeek = value; }
	    }

	    public DayTime Begin
	    {
		    get { return this.begin; }
		    set { this.begin = value; }
	    }

	    public DayTime End
	    {
		    get { return this.end; }
		    set { this.end = value; }
	    }

	    #endregion

	}
}
