using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cheque task prepay item as print templates see it.</summary>
    public interface IChequeTaskPrepayItem {
        decimal Sum { get; }
        string PaymentTypeName { get; }
        string CurrencyName { get; }
        decimal SumInCurrency { get; }
        string Comment { get; }
    }
}
