using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class BraratroCard51PaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public BraratroCard51SearchScope SearchScope { get; set; }
        public string Credential { get; set; }
    }
}
