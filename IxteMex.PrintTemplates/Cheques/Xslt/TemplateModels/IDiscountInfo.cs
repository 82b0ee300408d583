namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Discount info as XSLT cheque templates see it.</summary>
    public interface IDiscountInfo
    {
        string Name { get; }
        decimal Percent { get; }
        decimal Sum { get; }
        string CardNumber { get; }
    }
}
