using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Builds OLAP reports for a report template.</summary>
    public interface IOlapReportsProvider
    {
        IOlapReport BuildReport(OlapReportSettings reportSettings);

        List<IOlapReport> BuildReports(IEnumerable<OlapReportSettings> reportsSettings);
    }
}
