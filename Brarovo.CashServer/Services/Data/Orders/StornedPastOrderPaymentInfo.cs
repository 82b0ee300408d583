/*
 * Payment summary of a reversed past order, reducing its transaction type to two flags.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public class StornedPastOrderPaymentInfo
    {
        #region public properties

        public IPaymentType PaymentType { get; }

        public bool IsPrepay { get; }

        public bool IsDonation { get; }

        public decimal Sum { get; }

        #endregion

        #region constructor

        internal StornedPastOrderPaymentInfo(IPaymentType paymentType, TransactionType transactionType, decimal sum)
        {
            PaymentType = paymentType;
            // Both closed prepay and closed prepay return count as prepay, and only TIPS counts as
            // a donation. Any other type leaves both flags false.
            IsPrepay = transactionType == TransactionType.PREPAY_CLOSED
                       || transactionType == TransactionType.PREPAY_CLOSED_RETURN;
            IsDonation = transactionType == TransactionType.TIPS;
            Sum = sum;
        }

        #endregion
    }
}
