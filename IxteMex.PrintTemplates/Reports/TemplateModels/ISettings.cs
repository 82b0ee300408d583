namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Named values of a report's settings, as its template reads them.</summary>
    public interface ISettings
    {
        object GetValue(string name);
    }
}
