using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class WriteoffPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string Reason { get; set; }
        public int? Ratio { get; set; }
    }
}
