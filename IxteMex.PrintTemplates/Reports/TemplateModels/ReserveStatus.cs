namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>State of a reserve.</summary>
    public enum ReserveStatus
    {
        New,
        Confirmed,
        Closed
    }
}
