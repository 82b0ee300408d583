using System;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// Where and how the fiscal cheque of a payment is sent (the members V6's EditSessionWriter reads, as V7's).
    /// </summary>
    [Serializable]
    public sealed class ChequeAdditionalInfo
    {
        public ChequeAdditionalInfo(bool needReceipt, string phone, string email, string settlementPlace)
        {
            NeedReceipt = needReceipt;
            Phone = phone;
            Email = email;
            SettlementPlace = settlementPlace;
        }

        public bool NeedReceipt { get; }

        public string Phone { get; }

        public string Email { get; }

        public string SettlementPlace { get; }
    }
}
