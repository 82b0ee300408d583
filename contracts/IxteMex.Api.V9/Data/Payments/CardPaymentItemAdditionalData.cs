using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class CardPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public CardPaymentItemAdditionalData()
        {
        }

        public CardPaymentItemAdditionalData(string cardNumber, string customData, string cardType)
        {
            CardNumber = cardNumber;
            CustomData = customData;
            CardType = cardType;
        }

        public string CardNumber { get; set; }
        public string CustomData { get; set; }
        public string CardType { get; set; }
    }
}
