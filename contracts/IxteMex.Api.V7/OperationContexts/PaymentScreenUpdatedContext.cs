using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.OperationContexts
{
    /// <summary>
    /// The payment screen as it stands after a change: the order, whether it is paid by e-invoice,
    /// how the bill is split and the payments.
    /// </summary>
    [Serializable]
    public class PaymentScreenUpdatedContext
    {
        public PaymentScreenUpdatedContext(Guid orderId, bool isEInvoice, PaymentSplitMode paymentSplitMode, IReadOnlyList<IPaymentItem> payments)
        {
            OrderId = orderId;
            IsEInvoice = isEInvoice;
            PaymentSplitMode = paymentSplitMode;
            Payments = payments;
        }

        public Guid OrderId { get; }

        public bool IsEInvoice { get; }

        public PaymentSplitMode PaymentSplitMode { get; }

        public IReadOnlyList<IPaymentItem> Payments { get; }
    }
}
