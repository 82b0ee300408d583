namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Sum of one local tax of an item sale.</summary>
    public interface ILocalTaxSummary
    {
        string Name { get; }
        decimal Sum { get; }
        decimal Percentage { get; }
        decimal VatSum { get; }
        decimal VatPercentage { get; }
    }
}
