using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class BraratroCard51PaymentItemAdditionalData
    {
        public string Credential { get; set; }
    }
}
