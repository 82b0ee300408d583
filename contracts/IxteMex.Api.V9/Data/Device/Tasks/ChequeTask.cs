using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>A cheque: a bill with payments (as V10's contract shapes it).</summary>
    public class ChequeTask : BillTask
    {
        public ChequeTask()
        {
        }

        public ChequeTask(decimal cashPayment, string settlementAddress, string settlementPlace, OrganizationDetailsInfo customerDetailsInfo, bool storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discount, decimal? increase, decimal resultSum, decimal? discountSum, decimal? increaseSum, decimal prepaymentSum, string tableNumber, Guid? orderId, int orderNum, int tableNum, bool printNds, bool printArticle, Document textAfterCheque, Document textBeforeCheque, bool isBuy, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(storno, isCancellation, sales, cancellingSaleNumber, discount, increase, resultSum, discountSum, increaseSum, prepaymentSum, tableNumber, orderId, orderNum, tableNum, printNds, printArticle, textAfterCheque, textBeforeCheque, isBuy, id, cashierName, cashierId, cashierTaxpayerId)
        {
            CashPayment = cashPayment;
            SettlementAddress = settlementAddress;
            SettlementPlace = settlementPlace;
            CustomerDetailsInfo = customerDetailsInfo;
        }

        public List<ChequePayment> CashPayments { get; set; }

        public List<ChequePayment> CardPayments { get; set; }

        public bool IsRefund { get; set; }

        public decimal CashPayment { get; set; }

        public string SettlementAddress { get; set; }

        public string SettlementPlace { get; set; }

        public decimal DiscountPercent { get; set; }

        public decimal IncreasePercent { get; set; }

        public int OrderNumber { get; set; }

        public bool PrintVat { get; set; }

        public IReadOnlyList<Guid> PrepaymentIds { get; set; }

        public decimal? RoundSum { get; set; }

        public int BillNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public string OfdPhoneNumber { get; set; }

        public string OfdEmail { get; set; }

        public TaxationSystem? TaxationSystem { get; set; }

        public string AdditionalChequeAttribute { get; set; }

        public bool IsInternetPayment { get; set; }

        public FfdDocumentType? DocumentType { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public DateTime OpenTime { get; set; }

        public bool IsProductRefund { get; set; }

        public bool IsPaymentTypeFastReplacement { get; set; }

        public EInvoiceType EInvoiceType { get; set; }

        public string EInvoiceNumber { get; set; }

        public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }
    }
}
