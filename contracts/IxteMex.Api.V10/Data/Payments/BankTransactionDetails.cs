using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class BankTransactionDetails
    {
        public decimal Amount { get; set; }
        public string CurrencyCode { get; set; }
        public string OperationKind { get; set; }
        public string ProviderTransactionId { get; set; }
        public string Rrn { get; set; }
        public string AuthCode { get; set; }
        public string TerminalId { get; set; }
        public string AcquirerId { get; set; }
        public string MerchantId { get; set; }
        public string PaymentChannel { get; set; }
        public string PaymentMethod { get; set; }
        public string PaymentSystem { get; set; }
        public string PaymentInitiationMethod { get; set; }
        public Dictionary<string, string> Extensions { get; set; }
        public DateTime InitiatedAt { get; set; }
    }
}
