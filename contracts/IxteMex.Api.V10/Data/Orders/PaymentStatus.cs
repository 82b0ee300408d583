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
    }
}
