using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class WeldelixPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string WeldelixCardNumber { get; set; }
    }
}
