using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Order entry tax info as print templates see it.</summary>
    public interface IOrderEntryTaxInfo {
        string Name { get; }
        decimal Percent { get; }
        decimal Sum { get; }
        decimal VatPercent { get; }
        decimal VatSum { get; }
    }
}
