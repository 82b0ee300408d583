namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Where a discount comes from.</summary>
    public enum DiscountSource
    {
        Webpages,
        BonusCard,
        AccumulativeCard
    }
}
