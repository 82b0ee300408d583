using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class CreditPaymentItemAdditionalData
    {
        public Guid CounteragentUserId { get; set; }
    }
}
