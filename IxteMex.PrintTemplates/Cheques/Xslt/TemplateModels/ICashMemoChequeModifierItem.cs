namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cash memo cheque modifier item as XSLT cheque templates see it.</summary>
    public interface ICashMemoChequeModifierItem
    {
        string Name { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Sum { get; }
        string MeasuringUnitName { get; }
    }
}
