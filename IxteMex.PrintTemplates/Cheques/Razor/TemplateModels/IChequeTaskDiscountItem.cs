using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cheque task discount item as print templates see it.</summary>
    public interface IChequeTaskDiscountItem {
        string Name { get; }
        decimal Percent { get; }
        decimal Sum { get; }
        string CardNumber { get; }
    }
}
