namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Data set an OLAP report is built on.</summary>
    public enum OlapReportType
    {
        Sales,
        Transactions,
        Deliveries
    }
}
