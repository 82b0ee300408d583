namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>One discount operation of a marketing campaign.</summary>
    public interface IDiscountMarketingCampaignOperation {
        string Name { get; }
        decimal Discount { get; }
        string Comment { get; }
    }
}
