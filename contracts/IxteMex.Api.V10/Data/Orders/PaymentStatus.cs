using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class PaymentStatus
    {
        public PaymentStatus Checked { get; set; }
        public PaymentStatus Paid { get; set; }
        public PaymentStatus ReadyForPay { get; set; }
        public PaymentStatus Fiscalization { get; set; }
        public static PaymentStatus Added { get; }
        public static PaymentStatus Success { get; }
        public static PaymentStatus Cancelled { get; }
        public static PaymentStatus Error { get; }
        public static PaymentStatus NotPaidYet { get; }
        public static PaymentStatus WaitingForPaymentCommit { get; }
        public static PaymentStatus CurrentlyPaid { get; }
    }
}
