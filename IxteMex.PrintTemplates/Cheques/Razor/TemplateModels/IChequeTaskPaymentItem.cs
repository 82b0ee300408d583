using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cheque task payment item as print templates see it.</summary>
    public interface IChequeTaskPaymentItem {
        decimal Sum { get; }
        string PaymentTypeName { get; }
        string CurrencyName { get; }
        decimal SumInCurrency { get; }
        string Comment { get; }
        bool IsFiscal { get; }
        int ChequeNumber { get; }
    }
}
