using System;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// The additional data of a Weldelix card payment: the card number (V6 names it as V7 does; V6's Extensions/PaymentTypeExtensions builds it).
    /// </summary>
    [Serializable]
    public class WeldelixPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string WeldelixCardNumber { get; set; }
    }
}
