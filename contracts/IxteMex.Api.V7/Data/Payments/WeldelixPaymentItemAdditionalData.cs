using System;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// The additional data of a Weldelix card payment: the card number.
    /// </summary>
    [Serializable]
    public class WeldelixPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string WeldelixCardNumber { get; set; }
    }
}
