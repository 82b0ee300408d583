using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class VoucherPaymentItemAdditionalData
    {
        public int Count { get; set; }
    }
}
