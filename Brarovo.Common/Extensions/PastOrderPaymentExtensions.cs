/*
 * Classifies a past order payment by its transaction type. Prepay covers closed prepayments and
 * their returns, and donation covers tips.
 */
using System;
using Brarovo.Data;

namespace Brarovo.Common.Extensions
{
    public static class PastOrderPaymentExtensions
    {
        public static bool IsPrepay(this PastOrderPayment pastOrderPayment)
        {
            if (pastOrderPayment == null)
            {
                throw new ArgumentNullException(nameof(pastOrderPayment));
            }

            // These are reference comparisons, so a TransactionType matches only when it is the
            // same instance as the static value.
            return ReferenceEquals(pastOrderPayment.TransactionType, TransactionType.PREPAY_CLOSED)
                || ReferenceEquals(pastOrderPayment.TransactionType, TransactionType.PREPAY_CLOSED_RETURN);
        }

        public static bool IsDonation(this PastOrderPayment pastOrderPayment)
        {
            if (pastOrderPayment == null)
            {
                throw new ArgumentNullException(nameof(pastOrderPayment));
            }

            return ReferenceEquals(pastOrderPayment.TransactionType, TransactionType.TIPS);
        }
    }
}
