namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Discount card item as XSLT cheque templates see it.</summary>
    public interface IDiscountCardItem
    {
        string Name { get; }
        decimal Percent { get; }
        decimal Price { get; }
        string CardNumber { get; }
    }
}
