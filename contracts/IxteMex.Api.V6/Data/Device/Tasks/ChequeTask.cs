using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A cheque print task as a cheque task processor sees it.
    /// </summary>
    [Serializable]
    public class ChequeTask : BillTask
    {
        public ChequeTask(decimal cashPayment, Guid? orderId, string settlementAddress, string settlementPlace, string customerName, string customerTaxpayerId, bool storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discountPercent, decimal? increasePercent, decimal resultSum, decimal? discountSum, decimal? increaseSum, string tableNumber, int orderNumber, int tableNum, bool printVat, bool printArticle, string textAfterCheque, string textBeforeCheque, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(storno, isCancellation, sales, cancellingSaleNumber, discountPercent, increasePercent, resultSum, discountSum, increaseSum, tableNumber, orderNumber, tableNum, printVat, printArticle, textAfterCheque, textBeforeCheque, id, cashierName, cashierId, cashierTaxpayerId)
        {
            CashPayment = cashPayment;
            OrderId = orderId;
            SettlementAddress = settlementAddress;
            SettlementPlace = settlementPlace;
            CustomerName = customerName;
            CustomerTaxpayerId = customerTaxpayerId;
        }

        public decimal CashPayment { get; private set; }

        public Guid? OrderId { get; private set; }

        public string SettlementAddress { get; private set; }

        public string SettlementPlace { get; private set; }

        public string CustomerName { get; private set; }

        public string CustomerTaxpayerId { get; private set; }

        public bool IsPrepay { get; set; }

        public bool IsRefund { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public decimal? RoundSum { get; set; }

        public int BillNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public string OfdPhoneNumber { get; set; }

        public string OfdEmail { get; set; }

        public TaxationSystem TaxationSystem { get; set; }

        public List<ChequeCardPayment> CardPayments { get; set; }
    }
}
