using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class CreditPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public Guid CounteragentUserId { get; set; }
    }
}
