/*
 * Turns a cheque task message into the read-only objects that cheque templates read. The
 * constructor copies the plain fields and converts the operation kind. It then turns each nested
 * collection into a list of small private wrapper objects: sales, five discount-like lists,
 * prepayments and three payment lists. Each wrapper checks its own input for null and copies
 * values once. The result is a snapshot of the message at the time of construction. It keeps no
 * link to the source lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Common.Extensions;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    internal class ChequeTask : IChequeTask
    {
        /// <summary>
        /// The order inside the constructor does not matter, because each property is set exactly
        /// once. A null message is the only input rejected before any field is read.
        /// </summary>
        internal ChequeTask(CashServer.Services.Data.FrontAgentMessages.ChequeTask chequeTask)
        {
            if(chequeTask == null)
                throw new ArgumentNullException (nameof(chequeTask));

            CashierName = chequeTask.CashierName;
            // The source value is cast to the long-running operation type first because
            // ConvertToOperationKind is called on that type. An unmapped value gets whatever the
            // conversion returns for it.
            OperationKind = ((Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType)chequeTask.OperationKind).ConvertToOperationKind();
            Detailed = chequeTask.Detailed;
            CashPayment = chequeTask.CashPayment;
            ResultSum = chequeTask.ResultSum;
            IsStorno = chequeTask.Storno;
            IsBuy = chequeTask.IsBuy;
            PrintNds = chequeTask.PrintNds;
            GuestId = chequeTask.GuestId;

            // ToList forces every wrapper to be built now rather than when a template enumerates
            // the list. A null element therefore throws ArgumentNullException from the wrapper
            // constructor during construction. A null source collection makes Select throw
            // ArgumentNullException as well.
            Sales = chequeTask.Sales.Select(sale => new ChequeTaskSale(sale)).ToList();
            // Local taxes, local tax VATs, VATs, increases and discounts all share one wrapper
            // type. Templates can therefore treat these five lists the same way: a name, a
            // percent, a sum and an optional card number.
            LocalTaxes = chequeTask.LocalTaxes.Select(item => new ChequeTaskDiscountItem(item)).ToList();
            LocalTaxVats = chequeTask.LocalTaxVats.Select(item => new ChequeTaskDiscountItem(item)).ToList();
            Vats = chequeTask.Vats.Select(item => new ChequeTaskDiscountItem(item)).ToList();
            Increases = chequeTask.Increases.Select(item => new ChequeTaskDiscountItem(item)).ToList();
            Discounts = chequeTask.Discounts.Select(item => new ChequeTaskDiscountItem(item)).ToList();
            Prepayments = chequeTask.PrepayItems.Select(prepay => new ChequeTaskPrepayItem(prepay)).ToList();
            // Cash, card and additional payments share one wrapper whose constructor takes a
            // ChequeCardPayment. Each of the three source collections must therefore hold that
            // type. The property CashPayments is separate from the single CashPayment sum copied
            // above.
            CashPayments = chequeTask.CashPayments.Select(payment => new ChequeTaskPaymentItem(payment)).ToList();
            CardPayments = chequeTask.CardPayments.Select(payment => new ChequeTaskPaymentItem(payment)).ToList();
            AdditionalPayments = chequeTask.AdditionalPayments.Select(payment => new ChequeTaskPaymentItem(payment)).ToList();
        }

        public string CashierName { get; }
        public OperationKind OperationKind { get; }
        public bool Detailed { get; }
        public decimal CashPayment { get; }
        public decimal ResultSum { get; }
        public bool IsStorno { get; }
        public bool IsBuy { get; }
        public bool PrintNds { get; }
        public Guid? GuestId { get; }

        public IEnumerable<IChequeTaskSale> Sales { get; }
        public IEnumerable<IChequeTaskDiscountItem> LocalTaxes { get; }
        public IEnumerable<IChequeTaskDiscountItem> LocalTaxVats { get; }
        public IEnumerable<IChequeTaskDiscountItem> Vats { get; }
        public IEnumerable<IChequeTaskDiscountItem> Increases { get; }
        public IEnumerable<IChequeTaskDiscountItem> Discounts { get; }
        public IEnumerable<IChequeTaskPrepayItem> Prepayments { get; }
        public IEnumerable<IChequeTaskPaymentItem> CashPayments { get; }
        public IEnumerable<IChequeTaskPaymentItem> CardPayments { get; }
        public IEnumerable<IChequeTaskPaymentItem> AdditionalPayments { get; }

        /// <summary>
        /// Template view of one sold line. Several source names are changed: Code becomes Article,
        /// Sum becomes ResultSum, Nds becomes NdsPercent, Increase becomes IncreasePercent and
        /// Discount becomes DiscountPercent.
        /// </summary>
        private sealed class ChequeTaskSale : IChequeTaskSale
        {
            internal ChequeTaskSale(Brarovo.Data.ChequeSale sale)
            {
                if(sale == null)
                    throw new ArgumentNullException (nameof(sale));

                Name = sale.Name;
                Article = sale.Code;
                // Every numeric sale value passes through GetValueOrFakeDefault before it is
                // stored as a plain decimal. The two absolute amounts, IncreaseSum and
                // DiscountSum, are kept apart from the percents.
                Amount = sale.Amount.GetValueOrFakeDefault();
                Price = sale.Price.GetValueOrFakeDefault();
                NdsPercent = sale.Nds.GetValueOrFakeDefault();
                IncreasePercent = sale.Increase.GetValueOrFakeDefault();
                IncreaseSum = sale.IncreaseSum.GetValueOrFakeDefault();
                DiscountPercent = sale.Discount.GetValueOrFakeDefault();
                DiscountSum = sale.DiscountSum.GetValueOrFakeDefault();
                ResultSum = sale.Sum.GetValueOrFakeDefault();
                IsSplitVat = sale.IsSplitVat;
                ProductCategoryName = sale.ProductCategoryName;
            }

            public string Name { get; }
            public string Article { get; }
            public decimal Amount { get; }
            public decimal Price { get; }
            public decimal ResultSum { get; }
            public decimal NdsPercent { get; }
            public decimal IncreasePercent { get; }
            public decimal IncreaseSum { get; }
            public decimal DiscountPercent { get; }
            public decimal DiscountSum { get; }
            public bool IsSplitVat { get; }
            public string ProductCategoryName { get; }
        }

        /// <summary>
        /// Wraps one discount, increase, tax or VAT entry. Name, Percent and Sum are copied
        /// unchanged.
        /// </summary>
        private sealed class ChequeTaskDiscountItem : IChequeTaskDiscountItem
        {
            internal ChequeTaskDiscountItem(Brarovo.Data.ChequeTaskDiscountIncreaseItem discountItem)
            {
                if (discountItem == null)
                    throw new ArgumentNullException(nameof(discountItem));

                Name = discountItem.Name;
                Percent = discountItem.Percent;
                Sum = discountItem.Sum;
                // The card number is exposed only for card-based items. For example, an item with
                // ByCard false and a stored card number still yields a null CardNumber. Templates
                // can therefore test CardNumber for null to know whether the item came from a
                // card.
                CardNumber = discountItem.ByCard ? discountItem.CardNumber : null;
            }

            public string Name { get; }
            public decimal Percent { get; }
            public decimal Sum { get; }
            public string CardNumber { get; }
        }
        /// <summary>
        /// Prepayment view. The source PaymentType string becomes PaymentTypeName. Sum and
        /// SumInCurrency are kept separately so that a template can print both amounts.
        /// </summary>
        private sealed class ChequeTaskPrepayItem : IChequeTaskPrepayItem
        {
            internal ChequeTaskPrepayItem(Brarovo.Data.PrepayItem prepay)
            {
                if (prepay == null)
                    throw new ArgumentNullException(nameof(prepay));

                Sum = prepay.Sum;
                PaymentTypeName = prepay.PaymentType;
                CurrencyName = prepay.CurrencyName;
                SumInCurrency = prepay.SumInCurrency;
                Comment = prepay.Comment;
            }

            public decimal Sum { get; }
            public string PaymentTypeName { get; }
            public string CurrencyName { get; }
            public decimal SumInCurrency { get; }
            public string Comment { get; }
        }
        /// <summary>
        /// Payment view shared by the three payment lists. It has the same fields as a prepayment,
        /// with the source Name mapped to PaymentTypeName. It adds IsFiscal and the ChequeNumber of
        /// the payment.
        /// </summary>
        private sealed class ChequeTaskPaymentItem : IChequeTaskPaymentItem
        {
            internal ChequeTaskPaymentItem(Brarovo.Data.ChequeCardPayment payment)
            {
                if (payment == null)
                    throw new ArgumentNullException(nameof(payment));

                Sum = payment.Sum;
                PaymentTypeName = payment.Name;
                CurrencyName = payment.CurrencyName;
                SumInCurrency = payment.SumInCurrency;
                Comment = payment.Comment;
                IsFiscal = payment.IsFiscal;
                ChequeNumber = payment.ChequeNumber;
            }

            public decimal Sum { get; }
            public string PaymentTypeName { get; }
            public string CurrencyName { get; }
            public decimal SumInCurrency { get; }
            public string Comment { get; }
            public bool IsFiscal { get; }
            public int ChequeNumber { get; }
        }
    }
}
