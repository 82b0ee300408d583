using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class ExternalPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string CustomData { get; set; }
    }
}
