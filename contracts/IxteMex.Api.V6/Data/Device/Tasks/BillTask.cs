using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A bill (pre-cheque) print task as a cheque task processor sees it.
    /// </summary>
    [Serializable]
    public class BillTask
    {
        public BillTask(bool storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discountPercent, decimal? increasePercent, decimal resultSum, decimal? discountSum, decimal? increaseSum, string tableNumber, int orderNumber, int tableNum, bool printVat, bool printArticle, string textAfterCheque, string textBeforeCheque, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
        {
            Storno = storno;
            IsCancellation = isCancellation;
            Sales = sales;
            CancellingSaleNumber = cancellingSaleNumber;
            DiscountPercent = discountPercent;
            IncreasePercent = increasePercent;
            ResultSum = resultSum;
            DiscountSum = discountSum;
            IncreaseSum = increaseSum;
            TableNumber = tableNumber;
            OrderNumber = orderNumber;
            TableNum = tableNum;
            PrintVat = printVat;
            PrintArticle = printArticle;
            TextAfterCheque = textAfterCheque;
            TextBeforeCheque = textBeforeCheque;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public bool Storno { get; private set; }

        public bool IsCancellation { get; private set; }

        public List<ChequeSale> Sales { get; set; }

        public int CancellingSaleNumber { get; private set; }

        public decimal? DiscountPercent { get; private set; }

        public decimal? IncreasePercent { get; private set; }

        public decimal ResultSum { get; private set; }

        public decimal? DiscountSum { get; private set; }

        public decimal? IncreaseSum { get; private set; }

        public string TableNumber { get; private set; }

        public int OrderNumber { get; private set; }

        public int TableNum { get; private set; }

        public bool PrintVat { get; private set; }

        public bool PrintArticle { get; private set; }

        public string TextAfterCheque { get; private set; }

        public string TextBeforeCheque { get; private set; }

        public Guid? Id { get; private set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; private set; }

        public string CashierTaxpayerId { get; private set; }
    }
}
