namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>How an order entry was removed.</summary>
    public enum OrderEntryDeletionType
    {
        Deleted,
        Collected,
        WrittenOff
    }
}
