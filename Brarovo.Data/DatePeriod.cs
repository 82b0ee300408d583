using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Period type of a date range filter.
    /// </summary>
    [DataClass("DatePeriod")]
    public enum DatePeriod
    {
    }
}
