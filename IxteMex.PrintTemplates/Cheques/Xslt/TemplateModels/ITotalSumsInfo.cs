namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Total sums info as XSLT cheque templates see it.</summary>
    public interface ITotalSumsInfo
    {
        decimal SubTotal { get; }
        decimal ResultSum { get; }
        decimal ChangeSum { get; }
        decimal VatSum { get; }
        string AllSumsCurrencyUnitLabel { get; }
    }
}
