using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class VoucherPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public int Count { get; set; }
    }
}
