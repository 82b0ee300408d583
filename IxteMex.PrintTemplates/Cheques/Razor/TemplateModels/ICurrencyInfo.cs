using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>A payment in an additional currency: its sum in that currency and the rate.</summary>
    public interface ICurrencyInfo {
        decimal Sum { get; }
        decimal Rate { get; }
        IAdditionalCurrency Currency { get; }
    }
}
