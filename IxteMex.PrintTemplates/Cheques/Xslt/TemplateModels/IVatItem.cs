namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>VAT of one rate on a bill.</summary>
    public interface IVatItem
    {
        decimal VatPercent { get; }
        decimal VatSum { get; }
    }
}
