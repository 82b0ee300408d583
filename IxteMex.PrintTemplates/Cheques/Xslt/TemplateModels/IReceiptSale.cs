namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Receipt sale as XSLT cheque templates see it.</summary>
    public interface IReceiptSale
    {
        string Name { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Sum { get; }
        decimal Increase { get; }
        decimal IncreaseSum { get; }
        decimal Discount { get; }
        decimal DiscountSum { get; }
    }
}
