using System;

namespace IxteMex.Api.House
{
    [Serializable]
    public class RemotablePaymentProcessor
    {
        public string PaymentSystemKey { get; set; }
        public string PaymentSystemName { get; set; }
    }
}
