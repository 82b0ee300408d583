namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>How an order entry was removed.</summary>
    public enum OrderEntryDeletionType {
        Deleted,
        Cancelled,
        Returned
    }
}
