using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class ExternalPaymentItemAdditionalData
    {
        public string CustomData { get; set; }
    }
}
