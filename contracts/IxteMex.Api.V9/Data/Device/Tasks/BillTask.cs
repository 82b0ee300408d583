using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class BillTask : CashRegisterTask
    {
        public BillTask()
        {
        }

        public BillTask(bool storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discount, decimal? increase, decimal resultSum, decimal? discountSum, decimal? increaseSum, decimal prepaymentSum, string tableNumber, Guid? orderId, int orderNum, int tableNum, bool printNds, bool printArticle, Document textAfterCheque, Document textBeforeCheque, bool isBuy, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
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
        }

        public bool Storno { get; set; }

        public bool IsCancellation { get; set; }

        public List<ChequeSale> Sales { get; set; }

        public int CancellingSaleNumber { get; set; }

        public decimal? Discount { get; set; }

        public decimal? Increase { get; set; }

        public decimal ResultSum { get; set; }

        public decimal? DiscountSum { get; set; }

        public decimal? IncreaseSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public string TableNumber { get; set; }

        public Guid? OrderId { get; set; }

        public int OrderNum { get; set; }

        public int TableNum { get; set; }

        public bool PrintNds { get; set; }

        public bool PrintArticle { get; set; }

        public Document TextAfterCheque { get; set; }

        public Document TextBeforeCheque { get; set; }

        public bool IsBuy { get; set; }

        public List<FiscalTag> FiscalTags { get; set; }
    }
}
