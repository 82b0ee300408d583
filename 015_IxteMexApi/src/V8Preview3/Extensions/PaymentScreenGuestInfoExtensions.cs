/*
 * Turns payment-screen guest records into the tuple and id collections the API expects. One method
 * projects every record to its guest id, result sum and e-invoice flag. The other lists the
 * processed guests, depending on how payment is split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class PaymentScreenGuestInfoExtensions
    {
        public static IReadOnlyCollection<(Guid? guestId, decimal resultSum, bool isEInvoice)> ToApiPaymentScreenGuestInfo(
            this IReadOnlyCollection<PaymentScreenGuestInfo> paymentScreenGuestInfos)
        {
            // The order of the source is kept, and the results are copied into an array.
            return paymentScreenGuestInfos.Select(x => (x.GuestId, x.ResultSum, x.IsEInvoice)).ToArray();
        }

        public static IReadOnlyCollection<Guid> ToApiGuestWithPayments(
            this IReadOnlyCollection<PaymentScreenGuestInfo> paymentScreenGuestInfos, PaymentSplitMode paymentSplitMode)
        {
            switch (paymentSplitMode)
            {
                case PaymentSplitMode.None:
                    // With no split, null is returned, not an empty array. Callers must tell the
                    // two apart.
                    return null;                    
                case PaymentSplitMode.Order:
                case PaymentSplitMode.Guest:
                    // Only processed entries are taken, and their GuestId must have a value; a
                    // processed entry with a null GuestId makes .Value throw
                    // InvalidOperationException. Order and Guest modes are handled the same way
                    // here.
                    return paymentScreenGuestInfos
                        .Where(x => x.IsProcessed)
                        .Select(x => x.GuestId.Value)
                        .ToArray();
                default:
                    throw new ArgumentOutOfRangeException(nameof(paymentSplitMode), paymentSplitMode, null);
            }
        }
    }
}
