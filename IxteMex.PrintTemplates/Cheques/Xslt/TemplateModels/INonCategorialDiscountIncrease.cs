namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Non categorial discount increase as XSLT cheque templates see it.</summary>
    public interface INonCategorialDiscountIncrease
    {
        ISimpleCorrectionItem SimpleCorrectionItem { get; }
        IDiscountCardItem DiscountCardItem { get; }
    }
}
