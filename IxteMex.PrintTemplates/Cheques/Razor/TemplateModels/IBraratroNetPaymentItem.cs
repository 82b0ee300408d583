namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>A payment made through the Braratro network, with the discount it gave.</summary>
    public interface IBraratroNetPaymentItem : IPaymentItem {
        decimal DiscountSum { get; }
    }
}
