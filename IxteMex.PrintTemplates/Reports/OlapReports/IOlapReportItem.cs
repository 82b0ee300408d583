namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>One row of an OLAP report: its values by field name.</summary>
    public interface IOlapReportItem
    {
        object this[string field] { get; }

        T GetValue<T>(string field);
    }
}
