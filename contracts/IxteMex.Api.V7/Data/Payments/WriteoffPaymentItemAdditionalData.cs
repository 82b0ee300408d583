using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class WriteoffPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string Reason { get; set; }
        public int? Ratio { get; set; }
        public IUser AuthorizationUser { get; set; }
    }
}
