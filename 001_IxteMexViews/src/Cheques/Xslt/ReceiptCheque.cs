/*
 * Builds the read-only data model of a cash receipt for an XSLT cheque template from a cheque task
 * and its order. The private constructor is called only from Create, after that method's null
 * checks. It computes every value once: payment lines with the storno sign applied, sales,
 * discounts and increases, the rounded sales total, change, a multiple-payments flag and VAT
 * grouped by percent. Table, section, guest and waiter data come from the order, and prices and
 * applied discounts come from Services for the VAT figures. The nested classes are small immutable
 * wrappers exposed through the IReceipt family of interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;

namespace IxteMex.Views.Cheques.Xslt
{
    /// <summary>
    /// All state is fixed in the constructor and exposed only through getters, so a built receipt
    /// does not change even if the cheque task is edited later, except for Prepays, which stays a
    /// deferred query over the task.
    /// </summary>
    internal sealed class ReceiptCheque : XsltCashChequeBase, IReceipt
    {
        /// <summary>
        /// Drives SetSign, which negates payment amounts on a reversal cheque.
        /// </summary>
        private readonly bool isStorno;
        private readonly bool isFullCheque;
        private readonly IBaseOrder order;
        private readonly IBaseOrder parentOrder;

        private readonly decimal resultSum;
        private readonly decimal sum;
        private readonly decimal paymentsSum;
        private readonly decimal changeSum;
        private readonly bool hasMultiplePayments;

        private readonly IEnumerable<IReceiptSale> sales;
        private readonly IEnumerable<INonCategorialDiscountIncrease> increases;
        private readonly IEnumerable<INonCategorialDiscountIncrease> discounts;
        /// <summary>
        /// Kept as a deferred query rather than a list, so each enumeration of Prepays builds fresh
        /// ReceiptPayment objects from chequeTask.PrepayItems.
        /// </summary>
        private readonly IEnumerable<IReceiptPayment> prepays;
        /// <summary>
        /// An IList because the constructor fills it in three steps: cash first, then cards, then
        /// additional payments, which is the order the template sees them in.
        /// </summary>
        private readonly IList<IReceiptPayment> payments;
        private readonly IEnumerable<IReceiptVat> vats;
        
        private readonly IEnumerable<XElement> beforeCheque;
        private readonly IEnumerable<XElement> afterCheque;

        private readonly Int32 tableNumber;
        private readonly String sectionName;
        private readonly Int32 guestsAmount;
        private readonly String waiterName;

        private readonly decimal vatSum;

        private ReceiptCheque(
            IChequeSettings settings,
            ICashChequeInfo cashChequeInfo,
            ChequeTask chequeTask,
            IEnumerable<XElement> textAfterCheque,
            IEnumerable<XElement> textBeforeCheque,
            bool isFullCheque,
            IBaseOrder order,
            IBaseOrder parentOrder)
            : base(settings, cashChequeInfo)
        {
            this.isStorno = chequeTask.Storno;
            // Must be assigned before changeSum is computed further down, since that line reads it
            // through the ResultSum property.
            this.resultSum = chequeTask.ResultSum;
            this.isFullCheque = isFullCheque;
            this.order = order;
            this.parentOrder = parentOrder;

            // ToList materializes the wrappers once, so the template gets the same objects on
            // every enumeration.
            this.discounts =
                (from item in chequeTask.Discounts
                 select new NonCategorialDiscountIncrease(item)).ToList();
            this.increases =
                (from item in chequeTask.Increases
                 select new NonCategorialDiscountIncrease(item)).ToList();

            this.prepays =
                from payment in chequeTask.PrepayItems
                select new ReceiptPayment(payment.PaymentType, payment.Sum);

            this.payments = new List<IReceiptPayment>();

            // A cash line is added when cash is nonzero, or when there are no card and no
            // additional payments. With cash 0 and one card there is no cash line; with cash 0, no
            // cards and no additional payments the receipt still shows a cash line of 0.
            if (chequeTask.CashPayment != decimal.Zero
                ||
                chequeTask.CardPayments.Count == 0 && chequeTask.AdditionalPayments.Count == 0)
            {
                // The cash line is always marked fiscal, and its amount is negated for storno.
                payments.Add(new ReceiptPayment(ReportLocalResources.Cash, SetSign(chequeTask.CashPayment), isFiscal: true));
            }

            // Card lines take their display name from the localized CardPattern format filled with
            // the card name.
            this.payments.AddRange(
                from payment in chequeTask.CardPayments
                select
                    new ReceiptPayment(string.Format(ChequeLocalResources.CardPattern, payment.Name),
                        SetSign(payment.Sum), payment.IsFiscal, payment.ChequeNumber, payment.Comment));

            this.payments.AddRange(
                from payment in chequeTask.AdditionalPayments
                select
                    new ReceiptPayment(payment.Name, SetSign(payment.Sum), payment.IsFiscal, payment.ChequeNumber,
                        payment.Comment));

            // Each sale's amount times price is rounded on its own, then its DiscountSum is
            // subtracted and IncreaseSum added, and the whole total is rounded again. Missing
            // values are replaced by GetValueOrFakeDefault. For example, if rounding goes to two
            // places, amount 3 at price 1.333 gives 3.999, which rounds to 4.00; a discount of
            // 0.50 leaves 3.50.
            this.sum = CurrencyHelper.CurrencySpecificMoneyRound(chequeTask
                .Sales
                .Sum(
                    s => CurrencyHelper.CurrencySpecificMoneyRound(s.Amount.GetValueOrFakeDefault()*s.Price.GetValueOrFakeDefault()) - s.DiscountSum.GetValueOrFakeDefault() + s.IncreaseSum.GetValueOrFakeDefault()));

            this.sales =
                (from i in chequeTask.Sales
                 select new ReceiptSale(i)).ToList();

            // Additional payments are added with their raw sums here, without SetSign.
            var notFiscalPayment = chequeTask.GetFiscalPayment()
                                   + chequeTask.AdditionalPayments.Sum(p => p.Sum);
            // Prepay sums are added with SetSign applied, so they are negated on a storno cheque.
            var totalPayment = notFiscalPayment
                               + SetSign(chequeTask.PrepayItems.Sum(p => p.Sum));

            // Change is the overpayment against ResultSum, floored at zero: a payment of 1000 on
            // 850 gives 150, and 800 on 850 gives 0 instead of -50.
            this.changeSum = Math.Max(totalPayment - ResultSum, decimal.Zero);
            // Counts payment sources: cash counts once if nonzero, and each card, additional
            // payment and prepay counts once. Cash 0 with one card and one prepay gives 2, so the
            // flag is true.
            this.hasMultiplePayments =
                          ((chequeTask.CashPayment != decimal.Zero) ? 1 : 0)
                          + chequeTask.CardPayments.Count
                          + chequeTask.AdditionalPayments.Count
                          + chequeTask.PrepayItems.Count
                          > 1;
            // The same total as notFiscalPayment minus prepays, negated on storno.
            this.paymentsSum = SetSign(notFiscalPayment);

            this.beforeCheque = textBeforeCheque;
            this.afterCheque = textAfterCheque;
            this.tableNumber = order.Tables.First.Num;
            this.sectionName = order.RestaurantSection.Name;
            var deliveryOrder = order as IDeliveryOrder;
            // Delivery orders report their initial guest count; other orders report how many
            // guests are attached.
            this.guestsAmount = deliveryOrder != null ? deliveryOrder.InitialGuestsAmount : order.Guests.Count;
            // Empty string when the order has no waiter, so the template never gets null.
            this.waiterName = order.Waiter != null ? order.Waiter.Name : String.Empty;
            // The same price snapshot is passed to the discount service and to both VAT paths
            // below, so VAT is computed against the prices the discounts were applied to.
            IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
            List<IAppliedDiscountItem> appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
            // Child entries are included so that their VAT is counted along with their parents'.
            var entries = order.Items.WithIncludedChildren().ToList();
            // If any entry has its tax outside the price, the receipt uses the excluded-tax path.
            // That path computes VAT per entry through Services.Orders and returns early, which
            // skips the included-tax path below.
            if (entries.Any(e => !e.IsTaxIncluded(order, OrderTaxTypeIncluded.Included)))
            {
                this.vats =
                    (from entry in
                         entries.Where(entry => !entry.IsTaxIncluded(order, OrderTaxTypeIncluded.Included))
                            .GroupBy(entry => orderPrices[entry].VatPercent)
                            .Where(e => e.Key > decimal.Zero)
                    select new ReceiptVat(entry.Key, entry.Sum(e => Services.Orders.GetExcludedTaxSumForOrderEntry(e, order, appliedDiscounts, orderPrices)))).ToList().AsReadOnly();
                // In this path the VAT total is derived from the order totals as the result sum
                // minus the sum without excluded VAT, not by adding up the VAT lines.
                this.vatSum = chequeTask.ResultSum - Services.Orders.GetResultSumWithoutExcludedVat(order);
                // Stops here so that vats and vatSum are not overwritten by the included-tax
                // calculation.
                return;
            }
            // Included-tax path: every entry is grouped by its VAT percent, and each group's VAT
            // is taken out of the entry cost after discounts.
            this.vats =
                (from entry in entries.GroupBy(entry => orderPrices[entry].VatPercent).Where(e => e.Key > decimal.Zero)
                 select new ReceiptVat(entry.Key, entry.Sum(e => GetVatSumIncludedInDishPriceForEntity(e, order.OrderType, appliedDiscounts, orderPrices)))).ToList().AsReadOnly();
            // Here the total is simply the sum of the per-percent lines.
            this.vatSum = this.vats.Sum(s => s.VatSum);
        }

        /// <summary>
        /// Gets the VAT contained in one entry's price. It subtracts the discounts applied to that
        /// entry from the cost in the price snapshot and passes the rest with the percent to
        /// MoneyUtils.GetVatSum.
        /// </summary>
        private static decimal GetVatSumIncludedInDishPriceForEntity(IDishOrderEntry item, IOrderType orderType,
            IEnumerable<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            var percent = orderPrices[item].VatPercent;

            //сумма НДС 0 для передачи в чек =0
            if (percent == decimal.Zero)
                return decimal.Zero;

            var discountSum = appliedDiscounts.GetDiscountSumFor(item);
            var itemSum = orderPrices[item].Cost;
            // A discount that covers the whole cost gives zero rather than negative VAT: a cost of
            // 100 with a discount of 120 returns 0.
            if (itemSum <= discountSum)
                return decimal.Zero;

            return Brarovo.Framework.Common.MoneyUtils.GetVatSum(
                itemSum - discountSum,
                percent);
        }

        /// <summary>
        /// Flips the sign for reversal cheques: 500 becomes -500 when IsStorno is true, and stays
        /// 500 otherwise.
        /// </summary>
        private decimal SetSign(decimal value)
        {
            return IsStorno ? -value : value;
        }

        public bool IsFullCheque
        {
            get { return isFullCheque; }
        }

        public bool IsStorno
        {
            get { return isStorno; }
        }

        public Int32? ParentOrderNumber
        {
            // Null when the receipt has no parent order.
            get { return this.parentOrder?.Number; }
        }

        public Int32 OrderNumber
        {
            get { return order.Number; }
        }

        public decimal Sum
        {
            get { return sum; }
        }

        public decimal VatSum
        {
            get { return vatSum; }
        }

        public decimal ResultSum
        {
            get { return resultSum; }
        }

        public decimal PaymentsSum
        {
            get { return paymentsSum; }
        }

        public decimal ChangeSum
        {
            get { return changeSum; }
        }

        public bool HasMultiplePayments
        {
            get { return hasMultiplePayments; }
        }

        public IEnumerable<IReceiptSale> Sales
        {
            get { return sales; }
        }

        public IEnumerable<INonCategorialDiscountIncrease> Increases
        {
            get { return increases; }
        }

        public IEnumerable<INonCategorialDiscountIncrease> Discounts
        {
            get { return discounts; }
        }

        public IEnumerable<IReceiptPayment> Prepays
        {
            get { return prepays; }
        }

        public IEnumerable<IReceiptPayment> Payments
        {
            get { return payments; }
        }

        public IEnumerable<XElement> BeforeCheque
        {
            get { return beforeCheque; }
        }

        public IEnumerable<XElement> AfterCheque
        {
            get { return afterCheque; }
        }

        public string SectionName
        {
            get { return sectionName; }
        }

        public string WaiterName
        {
            get { return waiterName; }
        }

        public IEnumerable<IReceiptVat> Vats
        {
            get { return vats; }
        }

        public Int32 TableNumber
        {
            get { return tableNumber; }
        }

        public Int32 GuestsAmount
        {
            get { return guestsAmount; }
        }

        /// <summary>
        /// The only way to build a receipt. It rejects null arguments except parentOrder, which may
        /// be null and surfaces as a null ParentOrderNumber. It wraps the raw data in
        /// ChequeSettings and CashChequeInfo for the base class.
        /// </summary>
        internal static IReceipt Create(
            ChequeCommonData chequeCommonData,
            CashChequeData cashChequeData,
            bool isFullCheque,
            IBaseOrder order,
            ChequeTask chequeTask,
            CashRegisterChequeExtensions chequeExtensions, IBaseOrder parentOrder)
        {
            if (chequeCommonData == null)
                throw new ArgumentNullException(nameof(chequeCommonData));
            if (cashChequeData == null)
                throw new ArgumentNullException(nameof(cashChequeData));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));
            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));

            // The after-cheque text is passed before the before-cheque text, matching the
            // constructor's parameter order; swapping them would print the extensions in the wrong
            // places.
            return new ReceiptCheque(
                new ChequeSettings(chequeCommonData),
                new CashChequeInfo(cashChequeData),
                chequeTask,
                chequeExtensions.AfterCheque,
                chequeExtensions.BeforeCheque,
                isFullCheque,
                order, parentOrder
                );
        }

        /// <summary>
        /// One VAT line per percent, holding the rate and the VAT amount summed over that rate's
        /// entries.
        /// </summary>
        private sealed class ReceiptVat : IReceiptVat
        {
            private readonly decimal vatPercent;
            private readonly decimal vatSum;

            internal ReceiptVat(decimal vatPercent, decimal vatSum)
            {
                this.vatPercent = vatPercent;
                this.vatSum = vatSum;
            }

            public decimal VatPercent
            {
                get { return vatPercent; }
            }

            public decimal VatSum
            {
                get { return vatSum; }
            }
        }

        /// <summary>
        /// Its three constructors chain, so a payment built with the shorter ones keeps
        /// chequeNumber 0, comment null and, for the two-argument form, isFiscal false.
        /// </summary>
        private sealed class ReceiptPayment : IReceiptPayment
        {
            private readonly string name;
            private readonly decimal sum;
            private readonly String comment;

            private readonly bool isFiscal;
            private readonly int chequeNumber;

            internal ReceiptPayment(string name, decimal sum)
            {
                this.name = name;
                this.sum = sum;
            }

            internal ReceiptPayment(string name, decimal sum, bool isFiscal)
                : this(name, sum)
            {
                this.isFiscal = isFiscal;
            }

            internal ReceiptPayment(string name, decimal sum, bool isFiscal, int chequeNumber,
                string comment)
                : this(name, sum, isFiscal)
            {
                this.name = name;
                this.sum = sum;
                this.comment = comment;
                this.isFiscal = isFiscal;
                this.chequeNumber = chequeNumber;
            }

            public string Name
            {
                get { return name; }
            }

            public decimal Sum
            {
                get { return sum; }
            }

            public bool IsFiscal
            {
                get { return isFiscal; }
            }

            public int ChequeNumber
            {
                get { return chequeNumber; }
            }

            public string Comment
            {
                get { return comment; }
            }
        }

        /// <summary>
        /// Wraps the ChequeSale without copying it, so each property reads the underlying sale when
        /// it is accessed.
        /// </summary>
        private sealed class ReceiptSale : IReceiptSale
        {
            private readonly ChequeSale sale;

            public ReceiptSale(ChequeSale sale)
            {
                this.sale = sale;
            }

            public string Name
            {
                get { return sale.Name; }
            }

            public decimal Amount
            {
                get { return sale.Amount.GetValueOrFakeDefault(); }
            }

            public decimal Price
            {
                get { return sale.Price.GetValueOrFakeDefault(); }
            }

            public decimal Sum
            {
                // Uses the same rounding of amount times price as the receipt total, but without
                // discounts or increases.
                get { return CurrencyHelper.CurrencySpecificMoneyRound(sale.Amount.GetValueOrFakeDefault()*sale.Price.GetValueOrFakeDefault()); }
            }

            public decimal Increase
            {
                get { return sale.Increase.GetValueOrFakeDefault(); }
            }

            public decimal IncreaseSum
            {
                get { return sale.IncreaseSum.GetValueOrFakeDefault(); }
            }

            public decimal Discount
            {
                // Negated so discounts print as negative values: a sale discount of 5 shows as -5.
                // The receipt total, by contrast, subtracts the raw DiscountSum.
                get { return -sale.Discount.GetValueOrFakeDefault(); }
            }

            public decimal DiscountSum
            {
                get { return -sale.DiscountSum.GetValueOrFakeDefault(); }
            }
        }

        /// <summary>
        /// Exactly one of its two properties is non-null. A card-based item fills DiscountCardItem,
        /// and any other fills SimpleCorrectionItem.
        /// </summary>
        private sealed class NonCategorialDiscountIncrease : INonCategorialDiscountIncrease
        {
            private readonly ISimpleCorrectionItem simpleCorrectionItem;
            private readonly IDiscountCardItem discountCardItem;

            internal NonCategorialDiscountIncrease(ChequeTaskDiscountIncreaseItem discountIncreaseItem)
            {
                if (discountIncreaseItem == null)
                    throw new ArgumentNullException(nameof(discountIncreaseItem));

                if (discountIncreaseItem.ByCard)
                    discountCardItem = new DiscountCardItemImpl(discountIncreaseItem);
                else
                    simpleCorrectionItem = new SimpleCorrectionItemImpl(discountIncreaseItem);
            }

            public ISimpleCorrectionItem SimpleCorrectionItem
            {
                get { return simpleCorrectionItem; }
            }

            public IDiscountCardItem DiscountCardItem
            {
                get { return discountCardItem; }
            }

            private sealed class SimpleCorrectionItemImpl : ISimpleCorrectionItem
            {
                private readonly string name;
                private readonly decimal percent;
                private readonly decimal sum;

                internal SimpleCorrectionItemImpl(ChequeTaskDiscountIncreaseItem discountIncreaseItem)
                {
                    if (discountIncreaseItem == null)
                        throw new ArgumentNullException(nameof(discountIncreaseItem));

                    // Repeats the ByCard split as a guard, so this type can never hold a card item
                    // even if it is constructed elsewhere.
                    if (discountIncreaseItem.ByCard)
                        throw new ArgumentException("discountIncreaseItem must non-card item", nameof(discountIncreaseItem));

                    name = discountIncreaseItem.Name;
                    percent = discountIncreaseItem.Percent;
                    sum = discountIncreaseItem.Sum;
                }

                public string Name
                {
                    get { return name; }
                }

                public decimal Percent
                {
                    get { return percent; }
                }

                /// <summary>
                /// The interface calls it Price, but it returns the correction's sum, not a unit
                /// price.
                /// </summary>
                public decimal Price
                {
                    get { return sum; }
                }
            }

            private sealed class DiscountCardItemImpl : IDiscountCardItem
            {
                private readonly string name;
                private readonly decimal percent;
                private readonly decimal sum;
                private readonly string cardNumber;

                internal DiscountCardItemImpl(ChequeTaskDiscountIncreaseItem discountIncreaseItem)
                {
                    if (discountIncreaseItem == null)
                        throw new ArgumentNullException(nameof(discountIncreaseItem));

                    // The mirror guard of the simple item: only card-based items are accepted,
                    // since only those carry a card number.
                    if (!discountIncreaseItem.ByCard)
                        throw new ArgumentException("discountIncreaseItem must be card item", nameof(discountIncreaseItem));

                    name = discountIncreaseItem.Name;
                    percent = discountIncreaseItem.Percent;
                    sum = discountIncreaseItem.Sum;
                    cardNumber = discountIncreaseItem.CardNumber;
                }

                public string Name
                {
                    get { return name; }
                }

                public decimal Percent
                {
                    get { return percent; }
                }

                public decimal Price
                {
                    get { return sum; }
                }

                public string CardNumber
                {
                    get { return cardNumber; }
                }
            }
        }
    }
}
