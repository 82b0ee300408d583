namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Receipt vat as XSLT cheque templates see it.</summary>
    public interface IReceiptVat
    {
        decimal VatPercent { get; }
        decimal VatSum { get; }
    }
}
