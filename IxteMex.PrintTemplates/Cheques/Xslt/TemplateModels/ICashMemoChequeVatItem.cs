namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cash memo cheque vat item as XSLT cheque templates see it.</summary>
    public interface ICashMemoChequeVatItem
    {
        decimal VatPercent { get; }
        decimal VatSum { get; }
    }
}
