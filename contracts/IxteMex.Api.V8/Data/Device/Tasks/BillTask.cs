using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A bill (pre-cheque) to print: the sale lines, the order's sums and the texts around it.
    /// </summary>
    [Serializable]
    public class BillTask : CashRegisterTask
    {
        public BillTask(bool isRefund, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discountPercent, decimal? increasePercent, decimal resultSum, decimal? discountSum, decimal? increaseSum, decimal prepaymentSum, string tableName, Guid? orderId, int orderNumber, int tableNumber, bool printVat, bool printArticle, IxteMex.Api.Data.Print.Document textAfterCheque, IxteMex.Api.Data.Print.Document textBeforeCheque, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            IsRefund = isRefund;
            IsCancellation = isCancellation;
            Sales = sales;
            CancellingSaleNumber = cancellingSaleNumber;
            DiscountPercent = discountPercent;
            IncreasePercent = increasePercent;
            ResultSum = resultSum;
            DiscountSum = discountSum;
            IncreaseSum = increaseSum;
            PrepaymentSum = prepaymentSum;
            TableName = tableName;
            OrderId = orderId;
            OrderNumber = orderNumber;
            TableNumber = tableNumber;
            PrintVat = printVat;
            PrintArticle = printArticle;
            TextAfterCheque = textAfterCheque;
            TextBeforeCheque = textBeforeCheque;
        }

        public bool IsRefund { get; set; }

        public bool IsCancellation { get; set; }

        public List<ChequeSale> Sales { get; set; }

        public int CancellingSaleNumber { get; set; }

        public decimal? DiscountPercent { get; set; }

        public decimal? IncreasePercent { get; set; }

        public decimal ResultSum { get; set; }

        public decimal? DiscountSum { get; set; }

        public decimal? IncreaseSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public string TableName { get; set; }

        public Guid? OrderId { get; set; }

        public int OrderNumber { get; set; }

        public int TableNumber { get; set; }

        public bool PrintVat { get; set; }

        public bool PrintArticle { get; set; }

        public IxteMex.Api.Data.Print.Document TextAfterCheque { get; set; }

        public IxteMex.Api.Data.Print.Document TextBeforeCheque { get; set; }
    }
}
