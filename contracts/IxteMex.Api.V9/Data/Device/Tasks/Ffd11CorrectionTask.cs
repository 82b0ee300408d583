using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Documents;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class Ffd11CorrectionTask : CashRegisterTask
    {
        public Ffd11CorrectionTask()
        {
        }

        public Ffd11CorrectionTask(object cashPayment, string settlementAddress, object settlementPlace, object customerDetailsInfo, object storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, object discount, object increase, decimal resultSum, decimal discountSum, decimal increaseSum, decimal prepaymentSum, int tableNumber, Guid orderId, int orderNum, int tableNum, object printNds, object printArticle, object textAfterCheque, object textBeforeCheque, Guid id, string cashierName, Guid cashierId, Guid cashierTaxpayerId)
        {
            CashPayment = cashPayment;
            SettlementAddress = settlementAddress;
            SettlementPlace = settlementPlace;
            CustomerDetailsInfo = customerDetailsInfo;
            Storno = storno;
            IsCancellation = isCancellation;
            Sales = sales;
            CancellingSaleNumber = cancellingSaleNumber;
            Discount = discount;
            Increase = increase;
            ResultSum = resultSum;
            DiscountSum = discountSum;
            IncreaseSum = increaseSum;
            PrepaymentSum = prepaymentSum;
            TableNumber = tableNumber;
            OrderId = orderId;
            OrderNum = orderNum;
            TableNum = tableNum;
            PrintNds = printNds;
            PrintArticle = printArticle;
            TextAfterCheque = textAfterCheque;
            TextBeforeCheque = textBeforeCheque;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public DocumentType DocumentType { get; set; }

        public CorrectionReason CorrectionReason { get; set; }

        public DateTime DocumentDate { get; set; }

        public int DocumentNumber { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public decimal RoundSum { get; set; }

        public int BillNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public int OfdPhoneNumber { get; set; }

        public string OfdEmail { get; set; }

        public TaxationSystem TaxationSystem { get; set; }

        public List<ChequePayment> CashPayments { get; set; }

        public List<ChequePayment> CardPayments { get; set; }

        public List<ChequeSale> Sales { get; set; }

        public IReadOnlyList<Guid> PrepaymentIds { get; set; }

        public object AdditionalChequeAttribute { get; set; }

        public object CashPayment { get; set; }

        public string SettlementAddress { get; set; }

        public object SettlementPlace { get; set; }

        public object CustomerDetailsInfo { get; set; }

        public object Storno { get; set; }

        public bool IsCancellation { get; set; }

        public int CancellingSaleNumber { get; set; }

        public object Discount { get; set; }

        public object Increase { get; set; }

        public decimal ResultSum { get; set; }

        public decimal DiscountSum { get; set; }

        public decimal IncreaseSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public int TableNumber { get; set; }

        public Guid OrderId { get; set; }

        public int OrderNum { get; set; }

        public int TableNum { get; set; }

        public object PrintNds { get; set; }

        public object PrintArticle { get; set; }

        public object TextAfterCheque { get; set; }

        public object TextBeforeCheque { get; set; }

        public Guid Id { get; set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; set; }

        public Guid CashierTaxpayerId { get; set; }
    }
}
