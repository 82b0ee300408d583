using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Rows of a built OLAP report and their totals.</summary>
    public interface IOlapReport
    {
        List<IOlapReportItem> Data { get; }

        IOlapReportItem Totals { get; }
    }
}
