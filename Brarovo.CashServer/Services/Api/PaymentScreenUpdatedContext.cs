/*
 * Snapshot of the payment screen after an update: the payments, the split mode, the per-guest info
 * and the selected guest id. The constructor rejects null collections and an empty guest list,
 * stores everything else as given, and exposes it read-only.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Api
{
    public sealed class PaymentScreenUpdatedContext
    {
        public PaymentScreenUpdatedContext(
            IReadOnlyCollection<IPaymentItem> payments,
            PaymentSplitMode paymentSplitMode,
            IReadOnlyCollection<PaymentScreenGuestInfo> paymentSplitGuestInfos,
            Guid? paymentSplitSelectedGuestId)
        {
            if (payments == null)
            {
                throw new ArgumentNullException(nameof(payments));
            }

            if (paymentSplitGuestInfos == null)
            {
                throw new ArgumentNullException(nameof(paymentSplitGuestInfos));
            }

            // An empty guest list throws ArgumentException, while a null list throws
            // ArgumentNullException.
            if (paymentSplitGuestInfos.Count == 0)
            {
                throw new ArgumentException($"{nameof(paymentSplitGuestInfos)} cannot be empty.");
            }

            Payments = payments;
            PaymentSplitMode = paymentSplitMode;
            PaymentSplitGuestInfos = paymentSplitGuestInfos;
            // The selected guest id is not checked against the guest list and may be null.
            PaymentSplitSelectedGuestId = paymentSplitSelectedGuestId;
        }

        public IReadOnlyCollection<IPaymentItem> Payments { get; }

        public PaymentSplitMode PaymentSplitMode { get; }

        public IReadOnlyCollection<PaymentScreenGuestInfo> PaymentSplitGuestInfos { get; }

        public Guid? PaymentSplitSelectedGuestId { get; }
    }
}
