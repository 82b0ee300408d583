using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Transactions a report template can query.</summary>
    public interface ITransactionsProvider
    {
        IEnumerable<IOrderPaymentTransaction> GetOrderPaymentTransactions();
        IEnumerable<IOrderPaymentTransaction> GetOrderPaymentTransactionsBySession(ICafeSession session);
        IEnumerable<IOrderPaymentTransaction> GetOrderDonationTransactionsBySession(ICafeSession session);
        IEnumerable<IPayInOutFiscalTransaction> GetPayInOutFiscalTransactionsBySession(ICafeSession session);
        IEnumerable<IOrderPaymentTransaction> GetOrderPaymentTransactionsByOrderCloseInfo(IOrderCloseInfo orderCloseInfo);
    }
}
