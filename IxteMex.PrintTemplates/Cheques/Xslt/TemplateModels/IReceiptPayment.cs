namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Receipt payment as XSLT cheque templates see it.</summary>
    public interface IReceiptPayment
    {
        string Name { get; }
        decimal Sum { get; }
        bool IsFiscal { get; }
        int ChequeNumber { get; }
        string Comment { get; }
    }
}
