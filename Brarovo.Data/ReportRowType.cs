using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of a report row.
    /// </summary>
    [DataClass("ReportRowType")]
    public enum ReportRowType
    {
    }
}
