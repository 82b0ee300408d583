using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class ChequeAdditionalInfo
    {
        public ChequeAdditionalInfo(bool needReceipt, string phone, string email, string retailAddress, string settlementPlace, bool isInternetPayment)
        {
            NeedReceipt = needReceipt;
            Phone = phone;
            Email = email;
            RetailAddress = retailAddress;
            SettlementPlace = settlementPlace;
            IsInternetPayment = isInternetPayment;
        }

        public bool NeedReceipt { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string RetailAddress { get; set; }
        public string SettlementPlace { get; set; }
        public bool IsInternetPayment { get; set; }
    }
}
