using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Sort order of a report column.
    /// </summary>
    [DataClass("ReportColumnOrder")]
    public enum ReportColumnOrder
    {
    }
}
