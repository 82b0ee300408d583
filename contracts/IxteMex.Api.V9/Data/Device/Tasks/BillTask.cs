using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class BillTask : CashRegisterTask
    {
        public BillTask()
        {
        }

        public BillTask(object storno, bool isCancellation, object sales, int cancellingSaleNumber, object discount, object increase, decimal resultSum, decimal discountSum, decimal increaseSum, decimal prepaymentSum, int tableNumber, Guid orderId, int orderNum, int tableNum, object printNds, object printArticle, object textAfterCheque, object textBeforeCheque, bool isBuy, Guid id, string cashierName, Guid cashierId, Guid cashierTaxpayerId)
        {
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
            IsBuy = isBuy;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public object FiscalTags { get; set; }

        public object Storno { get; set; }

        public bool IsCancellation { get; set; }

        public object Sales { get; set; }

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

        public bool IsBuy { get; set; }

        public Guid Id { get; set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; set; }

        public Guid CashierTaxpayerId { get; set; }
    }
}
