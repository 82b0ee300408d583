namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen processing state of an item, with the printing stages.</summary>
    public enum KitchenProcessingStatusExtended {
        NoPrinter,
        NotPrinted,
        Printed,
        Cooking,
        Ended,
        Served,
        Cancelled
    }
}
