using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Prepay info as print templates see it.</summary>
    public interface IPrepayInfo {
        decimal Sum { get; }
        IPaymentType PaymentType { get; }
        string Comment { get; }
        ICurrencyInfo CurrencyInfo { get; }
    }
}
