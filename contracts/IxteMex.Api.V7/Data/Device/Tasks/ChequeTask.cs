using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A fiscal cheque to print: the bill's lines and sums, the payments, the customer and the fiscal data around them.
    /// </summary>
    [Serializable]
    public class ChequeTask : BillTask
    {
        public ChequeTask(decimal cashPayment, string settlementAddress, string settlementPlace, string customerName, string customerTin, bool isRefund, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discountPercent, decimal? increasePercent, decimal resultSum, decimal? discountSum, decimal? increaseSum, string tableName, Guid? orderId, int orderNumber, int tableNumber, bool printVat, bool printArticle, string textAfterCheque, string textBeforeCheque, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(isRefund, isCancellation, sales, cancellingSaleNumber, discountPercent, increasePercent, resultSum, discountSum, increaseSum, tableName, orderId, orderNumber, tableNumber, printVat, printArticle, textAfterCheque, textBeforeCheque, id, cashierName, cashierId, cashierTaxpayerId)
        {
            CashPayment = cashPayment;
            SettlementAddress = settlementAddress;
            SettlementPlace = settlementPlace;
            CustomerName = customerName;
            CustomerTin = customerTin;
        }

        public decimal CashPayment { get; set; }

        public string SettlementAddress { get; set; }

        public string SettlementPlace { get; set; }

        public string CustomerName { get; set; }

        public string CustomerTin { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public decimal? RoundSum { get; set; }

        public int BillNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public string OfdPhoneNumber { get; set; }

        public string OfdEmail { get; set; }

        public TaxationSystem? TaxationSystem { get; set; }

        public List<ChequePayment> CashPayments { get; set; }

        public List<ChequePayment> CardPayments { get; set; }

        public List<Guid> PrepaymentIds { get; set; }
    }
}
