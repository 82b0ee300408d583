using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class WeldelixPaymentItemAdditionalData
    {
        public string WeldelixCardNumber { get; set; }
    }
}
