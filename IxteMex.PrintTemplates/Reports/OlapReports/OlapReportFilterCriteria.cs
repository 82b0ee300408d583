namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Filter on one field of an OLAP report.</summary>
    public abstract class OlapReportFilterCriteria
    {
    }
}
