using System;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// A payment of a past order.
    /// </summary>
    [Serializable]
    public sealed class PastOrderPayment
    {
        public bool IsPrepay { get; set; }

        public decimal Sum { get; set; }

        public IPaymentType PaymentType { get; set; }
    }
}
