namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen processing state of an item.</summary>
    public enum KitchenProcessingStatus {
        Indefinite,
        Cooking,
        Served,
        Cancelled
    }
}
