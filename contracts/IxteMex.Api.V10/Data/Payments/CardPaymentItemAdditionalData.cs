using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class CardPaymentItemAdditionalData
    {
        public string CardNumber { get; set; }
        public string CustomData { get; set; }
        public string CardType { get; set; }
    }
}
