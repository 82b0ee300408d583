namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen and service state of an order item.</summary>
    public enum ProductItemState {
        NotPrinted,
        Cooking,
        WaitingForService,
        Served,
        UnavailableServed,
        Cancelled
    }
}
