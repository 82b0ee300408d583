using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class ChequeTask
    {
        public Guid? OrderId { get; set; }
        public bool IsRefund { get; set; }
        public bool IsBuy { get; set; }
        public List<ChequePayment> CashPayments { get; set; }
        public List<ChequePayment> CardPayments { get; set; }
        public Guid Id { get; set; }
        public bool IsCancellation { get; set; }
        public decimal CashPayment { get; set; }
        public string SettlementAddress { get; set; }
        public string SettlementPlace { get; set; }
        public int CancellingSaleNumber { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal IncreasePercent { get; set; }
        public decimal ResultSum { get; set; }
        public decimal DiscountSum { get; set; }
        public decimal IncreaseSum { get; set; }
        public string OrderNumber { get; set; }
        public string TableNumber { get; set; }
        public bool PrintArticle { get; set; }
        public string TextAfterCheque { get; set; }
        public string TextBeforeCheque { get; set; }
        public string CashierName { get; set; }
        public Guid CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
        public IReadOnlyList<Guid> PrepaymentIds { get; set; }
        public decimal PrepaymentSum { get; set; }
        public decimal? RoundSum { get; set; }
        public int BillNumber { get; set; }
        public DateTime OperationTime { get; set; }
        public bool IsOfdElectronicChequeOnly { get; set; }
        public string OfdPhoneNumber { get; set; }
        public string OfdEmail { get; set; }
        public bool IsInternetPayment { get; set; }
        public decimal CreditSum { get; set; }
        public decimal ConsiderationSum { get; set; }
        public DateTime OpenTime { get; set; }
        public bool IsProductRefund { get; set; }
        public bool IsPaymentTypeFastReplacement { get; set; }
        public string EInvoiceNumber { get; set; }
        public List<ChequeSale> Sales { get; set; }
        public TaxationSystem? TaxationSystem { get; set; }
        public FfdDocumentType? DocumentType { get; set; }
        public EInvoiceType EInvoiceType { get; set; }
        public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }
        public bool PrintVat { get; set; }
        public string AdditionalChequeAttribute { get; set; }
        public List<FiscalTag> FiscalTags { get; set; }
    }
}
