using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// A fiscal cheque for a cash register: the bill with its payments, prepayments and OFD data
    /// (front copy of Brarovo.Data.ChequeTask). The payment lists travel as fields, as there.
    /// </summary>
    public class ChequeTask : BillTask
    {
        private readonly List<ChequeCardPayment> additionalPayments;
        private readonly List<ChequeCardPayment> cardPayments;
        private readonly List<ChequeCardPayment> cashPayments;
        private readonly List<Guid> prepaymentIds;
        private readonly List<PrepayItem> prepayItems;

        // used for serialization
        protected ChequeTask()
        {
        }

        public List<ChequeCardPayment> AdditionalPayments => additionalPayments;

        public List<ChequeCardPayment> CardPayments => cardPayments;

        public List<ChequeCardPayment> CashPayments => cashPayments;

        public List<Guid> PrepaymentIds => prepaymentIds;

        public List<PrepayItem> PrepayItems => prepayItems;

        public FfdDocumentType DocumentType { get; set; }

        public int BillNumber { get; set; }

        public decimal CashPayment { get; set; }

        public decimal ConsiderationSum { get; set; }

        public decimal CreditSum { get; set; }

        public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }

        public bool Detailed { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public bool IsPrepay { get; set; }

        public Guid? GuestId { get; set; }

        public string OfdEmail { get; set; }

        public string OfdPhoneNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public DateTime OpenTime { get; set; }

        public decimal? RoundSum { get; set; }

        public string SettlementAddress { get; set; }

        public string SettlementPlace { get; set; }

        public bool IsInternetPayment { get; set; }

        public TaxationSystem TaxationSystem { get; set; }

        public bool IsProductRefund { get; set; }

        public string AdditionalChequeAttribute { get; set; }

        public bool FillAdditionalUserData { get; set; }

        public string DepartmentCode { get; set; }

        public bool IsPaymentTypeFastReplacement { get; set; }

        public EInvoiceType EInvoiceType { get; set; }

        public string EInvoiceNumber { get; set; }
    }
}
