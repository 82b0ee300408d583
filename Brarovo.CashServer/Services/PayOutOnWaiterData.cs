/*
 * Holds a paid sum, a settable result sum and a payment type, and decides from them whether a
 * payout on the waiter is needed.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services
{
    public sealed class PayOutOnWaiterData
    {
        public PayOutOnWaiterData(decimal paySum, decimal resultSum, IPaymentType paymentType)
        {
            PaySum = paySum;
            ResultSum = resultSum;
            PaymentType = paymentType;
        }

        public IPaymentType PaymentType { get; }
        public decimal ResultSum { get; set; }
        public decimal PaySum { get; }

        public bool NeetToPayOutOnWaiter()
        {
            // A negative result sum gives true whatever the payment type; otherwise PaySum must be
            // positive and the payment type non-null and cash, so PaySum 0 gives false.
            if (ResultSum < 0) return true;
            return PaySum > 0 && PaymentType != null && PaymentType.IsCash();
        }
    }
}
