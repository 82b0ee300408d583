using System;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class PastOrderPayment
    {
        public bool IsPrepay { get; set; }
        public bool IsDonation { get; set; }
        public decimal Sum { get; set; }
        public IPaymentType PaymentType { get; set; }
    }
}
