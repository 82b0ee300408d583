using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class CardPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string CardNumber { get; set; }
    }
}
