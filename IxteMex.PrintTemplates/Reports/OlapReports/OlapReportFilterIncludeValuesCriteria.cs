using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Keeps only the rows whose value is one of Values.</summary>
    public sealed class OlapReportFilterIncludeValuesCriteria : OlapReportFilterCriteria
    {
        public List<object> Values { get; } = new List<object>();
    }
}
