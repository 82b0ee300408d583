namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Vat info as XSLT cheque templates see it.</summary>
    public interface IVatInfo
    {
        decimal VatPercent { get; }
        decimal VatSum { get; }
    }
}
