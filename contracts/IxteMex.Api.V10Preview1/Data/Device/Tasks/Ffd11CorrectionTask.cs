using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class Ffd11CorrectionTask : ChequeTask
    {
        public Ffd11CorrectionTask(decimal cashPayment, string settlementAddress, string settlementPlace, OrganizationDetailsInfo customerDetailsInfo, bool storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discount, decimal? increase, decimal resultSum, decimal? discountSum, decimal? increaseSum, decimal prepaymentSum, string tableNumber, Guid? orderId, int orderNum, int tableNum, bool printNds, bool printArticle, Document textAfterCheque, Document textBeforeCheque, bool isBuy, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(cashPayment, settlementAddress, settlementPlace, customerDetailsInfo, storno, isCancellation, sales, cancellingSaleNumber, discount, increase, resultSum, discountSum, increaseSum, prepaymentSum, tableNumber, orderId, orderNum, tableNum, printNds, printArticle, textAfterCheque, textBeforeCheque, isBuy, id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public string DocumentDate { get; set; }
        public string DocumentNumber { get; set; }
        public CorrectionReason CorrectionReason { get; set; }
    }
}
