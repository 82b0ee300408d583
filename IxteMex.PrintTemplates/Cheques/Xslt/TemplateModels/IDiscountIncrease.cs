namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Discount increase as XSLT cheque templates see it.</summary>
    public interface IDiscountIncrease
    {
        bool IsDiscount { get; }
        string Name { get; }
        decimal Sum { get; }
        decimal Percent { get; }
        bool PrintDetailed { get; }
        string SumString { get; }
        string DescriptionStringForOrderItem { get; }
        string DescriptionString { get; }
    }
}
