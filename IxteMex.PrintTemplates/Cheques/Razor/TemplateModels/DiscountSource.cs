namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Where a discount comes from.</summary>
    public enum DiscountSource {
        Manual,
        Marketing,
        Loyalty
    }
}
