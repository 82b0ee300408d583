namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cash memo cheque payment item as XSLT cheque templates see it.</summary>
    public interface ICashMemoChequePaymentItem
    {
        string Name { get; }
        decimal Sum { get; }
    }
}
