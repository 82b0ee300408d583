using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A fiscal cheque to print: the bill's lines and sums, the payments and the fiscal data around them.
    /// </summary>
    [Serializable]
    public class ChequeTask : BillTask
    {
        public ChequeTask(decimal cashPayment, string settlementAddress, string settlementPlace, OrganizationDetailsInfo customerDetailsInfo, bool isRefund, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discountPercent, decimal? increasePercent, decimal resultSum, decimal? discountSum, decimal? increaseSum, decimal prepaymentSum, string tableName, Guid? orderId, int orderNumber, int tableNumber, bool printVat, bool printArticle, IxteMex.Api.Data.Print.Document textAfterCheque, IxteMex.Api.Data.Print.Document textBeforeCheque, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(isRefund, isCancellation, sales, cancellingSaleNumber, discountPercent, increasePercent, resultSum, discountSum, increaseSum, prepaymentSum, tableName, orderId, orderNumber, tableNumber, printVat, printArticle, textAfterCheque, textBeforeCheque, id, cashierName, cashierId, cashierTaxpayerId)
        {
            CashPayment = cashPayment;
            SettlementAddress = settlementAddress;
            SettlementPlace = settlementPlace;
            CustomerDetailsInfo = customerDetailsInfo;
        }

        public decimal CashPayment { get; set; }

        public string SettlementAddress { get; set; }

        public string SettlementPlace { get; set; }

        public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public decimal? RoundSum { get; set; }

        public int BillNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public DateTime OpenTime { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public string OfdPhoneNumber { get; set; }

        public string OfdEmail { get; set; }

        public TaxationSystem? TaxationSystem { get; set; }

        public List<ChequePayment> CashPayments { get; set; }

        public List<ChequePayment> CardPayments { get; set; }

        public List<Guid> PrepaymentIds { get; set; }

        public bool IsProductRefund { get; set; }

        public string AdditionalChequeAttribute { get; set; }

        public bool IsPaymentTypeFastReplacement { get; set; }

        public EInvoiceType EInvoiceType { get; set; }
    }
}
