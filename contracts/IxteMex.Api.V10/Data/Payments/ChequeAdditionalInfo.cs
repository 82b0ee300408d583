using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class ChequeAdditionalInfo
    {
        public bool NeedReceipt { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string RetailAddress { get; set; }
        public string SettlementPlace { get; set; }
        public bool IsInternetPayment { get; set; }
    }
}
