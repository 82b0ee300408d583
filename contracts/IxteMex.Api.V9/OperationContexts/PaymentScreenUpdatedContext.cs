using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.OperationContexts
{
    /// <summary>The payment screen context handed to a plug-in (V10's shape).</summary>
    [Serializable]
    public class PaymentScreenUpdatedContext : IPaymentScreenUpdatedContext
    {
        public PaymentScreenUpdatedContext(Guid orderId, IReadOnlyList<IPaymentItem> payments, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<PaymentScreenGuestInfo> paymentSplitGuestInfos, Guid? paymentSplitSelectedGuestId)
        {
            OrderId = orderId;
            Payments = payments;
            PaymentSplitMode = paymentSplitMode;
            PaymentSplitGuestInfos = paymentSplitGuestInfos;
            PaymentSplitSelectedGuestId = paymentSplitSelectedGuestId;
        }

        public Guid OrderId { get; set; }
        public IReadOnlyList<IPaymentItem> Payments { get; set; }
        public PaymentSplitMode PaymentSplitMode { get; set; }
        public IReadOnlyCollection<PaymentScreenGuestInfo> PaymentSplitGuestInfos { get; set; }
        public Guid? PaymentSplitSelectedGuestId { get; set; }
    }
}
