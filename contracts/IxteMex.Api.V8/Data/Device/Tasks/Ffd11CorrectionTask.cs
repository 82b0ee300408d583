using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A correction cheque of fiscal data format 1.1: a cheque with the document and reason it corrects.
    /// </summary>
    [Serializable]
    public class Ffd11CorrectionTask : ChequeTask
    {
        public Ffd11CorrectionTask(decimal cashPayment, string settlementAddress, string settlementPlace, OrganizationDetailsInfo customerDetailsInfo, bool isRefund, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discountPercent, decimal? increasePercent, decimal resultSum, decimal? discountSum, decimal? increaseSum, decimal prepaymentSum, string tableName, Guid? orderId, int orderNumber, int tableNumber, bool printVat, bool printArticle, IxteMex.Api.Data.Print.Document textAfterCheque, IxteMex.Api.Data.Print.Document textBeforeCheque, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(cashPayment, settlementAddress, settlementPlace, customerDetailsInfo, isRefund, isCancellation, sales, cancellingSaleNumber, discountPercent, increasePercent, resultSum, discountSum, increaseSum, prepaymentSum, tableName, orderId, orderNumber, tableNumber, printVat, printArticle, textAfterCheque, textBeforeCheque, id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public CorrectionDocumentType DocumentType { get; set; }

        public CorrectionReason CorrectionReason { get; set; }

        public string DocumentDate { get; set; }

        public string DocumentNumber { get; set; }
    }
}
