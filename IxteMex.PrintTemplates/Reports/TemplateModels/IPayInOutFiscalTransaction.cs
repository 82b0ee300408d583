using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Fiscal pay-in, pay-out or cash collection.</summary>
    public interface IPayInOutFiscalTransaction
    {
        decimal Sum { get; }
        bool IsPayIn { get; }
        PayInOutTransactionType TransactionType { get; }
    }
}
