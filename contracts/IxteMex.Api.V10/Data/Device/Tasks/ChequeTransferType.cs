using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class ChequeTransferType
    {
        public ChequeTransferType BankPayingAgent { get; set; }
        public ChequeTransferType BankPayingSubagent { get; set; }
        public ChequeTransferType PayingAgent { get; set; }
        public ChequeTransferType PayingSubagent { get; set; }
        public ChequeTransferType Attorney { get; set; }
        public ChequeTransferType Commissioner { get; set; }
        public ChequeTransferType Agent { get; set; }
        public static ChequeTransferType BankPaymentAgent { get; }
        public static ChequeTransferType BankPaymentSubAgent { get; }
        public static ChequeTransferType PaymentAgent { get; }
        public static ChequeTransferType PaymentSubAgent { get; }
        public static ChequeTransferType None { get; }
        public static ChequeTransferType Sale { get; }
        public static ChequeTransferType Rent { get; }
        public static ChequeTransferType Credit { get; }
        public static ChequeTransferType Exchange { get; }
        public static ChequeTransferType FeesPayment { get; }
        public static ChequeTransferType HealthService { get; }
    }
}
