namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cash memo cheque discount item as XSLT cheque templates see it.</summary>
    public interface ICashMemoChequeDiscountItem
    {
        string Name { get; }
        string CardNumber { get; }
        decimal Sum { get; }
        decimal Percent { get; }
    }
}
