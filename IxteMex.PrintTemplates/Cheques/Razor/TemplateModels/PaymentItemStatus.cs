namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>State of a payment item as printed.</summary>
    public enum PaymentItemStatus {
        Indefinite,
        Approved,
        Declined,
        Error,
        Cancelled,
        Deleted,
        Recorded,
        Reproduced,
        Processed,
        Pending
    }
}
