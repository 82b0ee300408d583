/*
 * Builds the data a cash memo cheque template prints, from either a live order or a stored past
 * order. Each static Create checks its arguments and calls a private constructor. That constructor
 * sets every total and item list once and exposes them through get-only properties. For a live
 * order, prices are calculated first, and that same price set and discount list feed every later
 * sum, so product, discount, payment and VAT lines are computed from the same data. The nested
 * item classes turn order entries, discounts, payments and VAT groups into the interface shapes
 * the template reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Xslt
{
    internal sealed class CashMemoCheque : XsltCashChequeBase, ICashMemo
    {
        /// <summary>
        /// Change owed back. For an open live order it is everything paid plus prepaid minus
        /// ResultSum. It is forced to zero for closed live orders and for past orders.
        /// </summary>
        private readonly decimal _changeSum;

        public int OrderNumber { get; }
        public decimal ChangeSum
        {
            get { return _changeSum; }
        }
        public decimal ResultSum { get; }
        public decimal VatSum { get; }
        public decimal SubTotal { get; }
        public IEnumerable<ICashMemoChequePaymentItem> Prepays { get; }
        public IEnumerable<ICashMemoChequePaymentItem> Payments { get; }
        public IEnumerable<ICashMemoChequeProductItem> Products { get; }
        public IEnumerable<ICashMemoChequeProductItem> ProductsDeletedWithoutWriteoff { get; }
        public IEnumerable<ICashMemoChequeProductItem> ProductsDeletedWithWriteoff { get; }
        public IEnumerable<ICashMemoChequeDiscountItem> Discounts { get; }
        public IEnumerable<ICashMemoChequeVatItem> Vats { get; }
        /// <summary>
        /// Counts each product line once plus each of its modifiers, ignoring amounts. For example,
        /// two products with three and zero modifiers give 4 + 1 = 5.
        /// </summary>
        public int ItemsCount => Products.Sum(product => product.Modifiers.Count() + 1);
        public string WaiterName { get; }

        public int TableNumber { get; }

        private sealed class ProductItem : ICashMemoChequeProductItem
        {
            /// <summary>
            /// Price and Sum come from the precomputed orderPrices. Sum must be assigned before
            /// Discounts, because each per-item discount percent is taken relative to it.
            /// </summary>
            internal ProductItem(IRootOrderItem orderItem, IEnumerable<IAppliedDiscountItem> categorizedDiscounts,
                bool orderItemCommentInCheque, IOrderPrices orderPrices)
            {
                Name = orderItem.Dish.Name;
                Amount = orderItem.Amount;
                Price = orderPrices[orderItem].Price;
                Sum = orderPrices[orderItem].Cost;
                MeasuringUnitName = orderItem.Dish.MeasuringUnit.Name;
                // Only categorized discounts with a nonzero share on this item become lines, each
                // with its own share and the percent that share is of the item's Sum.
                Discounts = categorizedDiscounts
                    .Where(appliedDiscountItem => appliedDiscountItem.GetDiscountSumFor(orderItem) != decimal.Zero)
                    .Select(x => new DiscountItem(x, DiscountHelper.CalculateDiscountPercent(Sum, x.GetDiscountSumFor(orderItem), true), x.GetDiscountSumFor(orderItem)))
                    .ToList();

                var productItem = orderItem as IProductOrderItem;
                IEnumerable<IChildOrderEntry> modifiers;
                if (productItem != null)
                {
                    // Deleted modifiers are skipped. Pay-free modifiers are also dropped when
                    // IsPayFreeModifierThatMustBeHidden says so, judged from the item amount, the
                    // modifier's cost and its default amount.
                    modifiers = productItem.ChoiceBindingEntries.Where(m => !m.IsDeleted())
                        .Where(x => !x.IsPayFreeModifierThatMustBeHidden(orderItem.Amount, orderPrices[x].Cost, x.GetDefaultAmount(productItem)));
                    // The comment is copied only when the section prints item comments and the
                    // comment exists and is not deleted; otherwise Comment stays null.
                    if (orderItemCommentInCheque && productItem.Comment != null && !productItem.Comment.Deleted)
                        Comment = productItem.Comment.Comment;
                }
                else
                {
                    // Any root item that is not a product item is cast to a time-pay service item,
                    // so other types throw InvalidCastException. Its rate schedule entries are
                    // listed unfiltered.
                    var timepayServiceItem = (ITimePayServiceOrderItem)orderItem;
                    modifiers = timepayServiceItem.RateScheduleEntries;
                }
                Modifiers = modifiers
                    .Select(childEntry => new ModifierItem(childEntry, orderPrices))
                    .ToList();
            }

            /// <summary>
            /// Past order lines get at most one discount line, which aggregates the difference
            /// between their undiscounted and discounted sums, and they get no modifiers.
            /// </summary>
            internal ProductItem(PastOrderItemDto orderItem, bool useAggregatedDiscount)
            {
                Name = orderItem.Product.Name;
                Amount = orderItem.Amount;
                Price = orderItem.Price;
                // The printed sum includes local taxes on top of the undiscounted sum.
                Sum = orderItem.SumWithoutDiscounts + orderItem.LocalTaxesSum;
                MeasuringUnitName = orderItem.Product.MeasuringUnit != null
                    ? orderItem.Product.MeasuringUnit.Name
                    : string.Empty;
                var discounts = new List<ICashMemoChequeDiscountItem>();
                if (!useAggregatedDiscount)
                {
                    // For example, 200 without and 180 with discount gives a line of -10% and -20.
                    // A zero undiscounted sum with a different discounted sum makes DiscountItem
                    // throw.
                    if (orderItem.SumWithoutDiscounts != orderItem.SumWithDiscounts)
                        discounts.Add(new DiscountItem(orderItem.SumWithoutDiscounts, orderItem.SumWithDiscounts));
                }
                Discounts = discounts;
                Modifiers = Array.Empty<ICashMemoChequeModifierItem>();
            }

            public string Name { get; }

            public decimal Amount { get; }

            public decimal Price { get; }

            public decimal Sum { get; }

            public string MeasuringUnitName { get; }

            public IEnumerable<ICashMemoChequeDiscountItem> Discounts { get; }

            public IEnumerable<ICashMemoChequeModifierItem> Modifiers { get; }

            public string Comment { get; }

            public bool CommentExists => !Comment.IsNullOrWhiteSpace();

            private sealed class ModifierItem : ICashMemoChequeModifierItem
            {
                internal ModifierItem(IChildOrderEntry modifier, IOrderPrices orderPrices)
                {
                    Name = modifier.Dish.Name;
                    Amount = modifier.Amount;
                    Price = orderPrices[modifier].Price;
                    Sum = orderPrices[modifier].Cost;
                    MeasuringUnitName = modifier.Dish.MeasuringUnit.Name;
                }

                public string Name { get; }

                public decimal Amount { get; }

                public decimal Price { get; }

                public decimal Sum { get; }

                public string MeasuringUnitName { get; }
            }
        }

        private sealed class PaymentItem : ICashMemoChequePaymentItem
        {
            internal PaymentItem(string name, decimal sum)
            {
                Name = name;
                Sum = sum;
            }

            public string Name { get; }

            public decimal Sum { get; }
        }

        /// <summary>
        /// Signs follow the cheque: a discount carries a negative Sum and Percent, an increase a
        /// positive one.
        /// </summary>
        private sealed class DiscountItem : ICashMemoChequeDiscountItem
        {
            internal DiscountItem(IAppliedDiscountItem discount, decimal percent, decimal sum)
            {
                Name = discount.Discount.Type.PrintableName;
                // Both inputs are negated so a positive discount amount prints as a reduction.
                Percent = -percent;
                Sum = -sum;
                // Only card discounts show a card number, masked; other discounts print an empty
                // string.
                CardNumber = discount.Discount is ICardDiscountItem cardDiscountItem ? cardDiscountItem.Card.GetMaskedCardNumber() : string.Empty;
            }

            internal DiscountItem(decimal sumWithoutDiscount, decimal sumWithDiscount)
            {
                // Guards the division below; negative sums are not rejected.
                if (sumWithoutDiscount == decimal.Zero)
                {
                    throw new ArgumentOutOfRangeException(nameof(sumWithoutDiscount), sumWithoutDiscount, $"Sum without discount must be greater than zero.");
                }

                // For example, 200 reduced to 150 gives (150 / 200 − 1) × 100 = −25.00, Sum −50
                // and the discount name with 25. 200 raised to 220 gives +10 and the increase
                // name.
                Percent = decimal.Round((sumWithDiscount / sumWithoutDiscount - 1) * 100, 2);
                Sum = sumWithDiscount - sumWithoutDiscount;
                Name = Percent < decimal.Zero
                    ? string.Format(PastOrdersLocalResources.AggregatedDiscountNameFormat, -Percent)
                    : string.Format(PastOrdersLocalResources.AggregatedIncreaseNameFormat, Percent);
            }

            public string Name { get; }
            public string CardNumber { get; }
            public decimal Sum { get; }
            public decimal Percent { get; }
        }

        private sealed class VatItem : ICashMemoChequeVatItem
        {
            internal VatItem(decimal vatPercent, decimal vatSum)
            {
                VatPercent = vatPercent;
                VatSum = vatSum;
            }

            public decimal VatPercent { get; }

            public decimal VatSum { get; }
        }

        private CashMemoCheque(IChequeSettings settings, ICashChequeInfo cashChequeInfo, IBaseOrder order) : base(settings, cashChequeInfo)
        {
            // Prices are worked out once here; every sum below reuses this object so the totals
            // stay consistent.
            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
            // Materialized as a list because closed orders append payment-based discounts to it
            // later.
            var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
            OrderNumber = order.Number;
            WaiterName = order.Waiter == null ? string.Empty : order.Waiter.Name;
            TableNumber = order.Tables.First.Num;
            var fullSum = Services.Orders.GetFullSum(order, orderPrices);
            // For example, a full sum of 1000 with 100 of categorized discounts gives a SubTotal
            // of 900. Uncategorized discounts are listed separately and only appear in ResultSum.
            SubTotal = fullSum - discounts.Where(discount => discount.ShouldDisplayAsCategorized()).Sum(item => item.GetDiscountSum());
            ResultSum = Services.Orders.GetResultSum(order, discounts, orderPrices);
            // The VAT sum is the part of ResultSum that comes from tax not included in prices.
            // Like _changeSum below, it uses ResultSum before any closed-order reduction.
            VatSum = ResultSum - Services.Orders.GetResultSumWithoutExcludedVat(order, discounts, orderPrices);
            // For example, 1000 paid, no prepay and a result of 900 give 100 change.
            _changeSum = order.GetPaymentItems().Sum(x => x.Sum) + order.GetPrepaySum() - ResultSum;

            List<IPaymentItem> notPrepayItems;
            // On a closed order, payments processed as discounts are moved into the discount list,
            // subtracted from ResultSum and left out of the prepay and payment lines.
            if (order.Status == OrderStatus.CLOSED)
            {
                var discountPayments = DiscountHelper.GetPaymentDiscountsForOrder(order, p => p.IsProcessedAsDiscount(), discounts, orderPrices, false);
                discounts.AddRange(discountPayments);
                ResultSum = ResultSum - discountPayments.GetDiscountSum();
                _changeSum = 0;
                Prepays = order.GetPrepayItems()
                    .Where(p => !p.IsProcessedAsDiscount())
                    .Select(x => new PaymentItem(x.Type.Name, x.Sum))
                    .ToList();
                notPrepayItems = order.GetPaymentItems().Where(x => !x.IsProcessedAsDiscount()).ToList();
            }
            else
            {
                Prepays = order.GetPrepayItems()
                    .Select(x => new PaymentItem(x.Type.Name, x.Sum))
                    .ToList();
                notPrepayItems = order.GetPaymentItems().ToList();
            }
            // The cash line is net of change. For example, 1000 in cash with 100 change prints
            // 900. It is always placed first, even when no cash was paid.
            var cashPaymentSum = notPrepayItems
                                     .Where(x => x.Type.IsCash())
                                     .Sum(x => x.Sum) - ChangeSum;
            Payments = notPrepayItems
                .Where(x => !x.Type.IsCash())
                .Select(x => new PaymentItem(x.Type.Name, x.Sum))
                .StartWith(new PaymentItem(ReportLocalResources.Cash, cashPaymentSum))
                .ToList();

            // Categorized discounts are shown under each product. Uncategorized ones become
            // order-level lines.
            discounts.Split(discount => discount.ShouldDisplayAsCategorized(), out var categorizedDiscounts, out var uncategorizedDiscounts);

            // Order-level discount percents are taken relative to the full undiscounted sum, not
            // the SubTotal.
            Discounts = uncategorizedDiscounts
                .Select(discount => new DiscountItem(discount, DiscountHelper.CalculateDiscountPercent(fullSum, discount.GetDiscountSum(), true), discount.GetDiscountSum()))
                .ToList();

            // This is an inner join on guest id, so an item whose guest is not in order.Guests is
            // not printed. Lines are ordered by guest rank, then item rank.
            Products = order.Items.Where(item => !item.IsDeleted())
                .Join(order.Guests, item => item.GuestId, guest => guest.Id, (item, guest) => new { item, guest })
                .OrderBy(x => x.guest.OrderRank).ThenBy(x => x.item.OrderRank)
                .Select(x => new ProductItem(x.item, categorizedDiscounts, order.RestaurantSection.OrderItemCommentInCheque, orderPrices))
                .ToList();
            // Live orders carry no deleted-item sections, so the template gets empty lists.
            ProductsDeletedWithoutWriteoff = new List<ICashMemoChequeProductItem>();
            ProductsDeletedWithWriteoff = new List<ICashMemoChequeProductItem>();
            // VAT lines cover root items and their included children whose tax is not included in
            // price. They are grouped by VAT percent, and groups at zero or below are dropped.
            // Each group's sum uses the final discount list, which for closed orders includes the
            // discount payments.
            Vats = order.Items.WithIncludedChildren()
                .Where(e => !e.IsTaxIncluded(order, OrderTaxTypeIncluded.Any))
                .GroupBy(e => orderPrices[e].VatPercent)
                .Where(e => e.Key > 0)
                .Select(e => new VatItem(e.Key,
                        e.Sum(i => Services.Orders.GetExcludedTaxSumForOrderEntry(i, order, discounts, orderPrices, false))))
                .ToList().AsReadOnly();
        }

        private CashMemoCheque(IChequeSettings settings, ICashChequeInfo cashChequeInfo, PastOrderDto order) :
            base(settings, cashChequeInfo)
        {
            OrderNumber = order.Number;
            WaiterName = order.Waiter.Name;
            TableNumber = order.TableNumber;
            // When CompareItemsDiscounts returns true, one order-level aggregated discount
            // replaces the per-line discount lines.
            var useAggregatedDiscount = order.CompareItemsDiscounts();
            // With the aggregated discount, SubTotal is the undiscounted order sum and the
            // difference appears in Discounts. Otherwise it equals TotalSum, because the discounts
            // are already shown per line.
            SubTotal = useAggregatedDiscount ? order.Sum : order.TotalSum;
            ResultSum = order.TotalSum;
            _changeSum = 0;
            Prepays = order.Payments
                .Where(payment => payment.IsPrepay)
                .Select(x => new PaymentItem(x.PaymentType.Name, x.Sum))
                .ToList();
            Payments = order.Payments.Where(payment => !payment.IsPrepay)
                .Select(x => new PaymentItem(x.PaymentType.Name, x.Sum))
                .ToList();
            Products = order.Items.Select(x => new ProductItem(x, useAggregatedDiscount)).ToList();
            ProductsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff.Select(x => new ProductItem(x, useAggregatedDiscount)).ToList();
            ProductsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff.Select(x => new ProductItem(x, useAggregatedDiscount)).ToList();
            // For example, Sum 1000 and TotalSum 900 give one line of -10% and -100. Equal sums
            // give no discount line.
            Discounts = useAggregatedDiscount && order.Sum != order.TotalSum
                ? new DiscountItem(order.Sum, order.TotalSum).AsSequence<ICashMemoChequeDiscountItem>()
                : Enumerable.Empty<ICashMemoChequeDiscountItem>();
        }

        /// <summary>
        /// Cheque info for a past order is taken from the order itself.
        /// </summary>
        internal static ICashMemo Create(ChequeCommonData chequeCommonData, PastOrderDto order)
        {
            if (chequeCommonData == null)
                throw new ArgumentNullException(nameof(chequeCommonData));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return new CashMemoCheque(new ChequeSettings(chequeCommonData), new CashChequeInfo(order), order);
        }

        /// <summary>
        /// For a live order, the cheque info comes from the separate cash cheque data.
        /// </summary>
        internal static ICashMemo Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, IBaseOrder order)
        {
            if (chequeCommonData == null)
                throw new ArgumentNullException(nameof(chequeCommonData));
            if (cashChequeData == null)
                throw new ArgumentNullException(nameof(cashChequeData));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return new CashMemoCheque(new ChequeSettings(chequeCommonData), new CashChequeInfo(cashChequeData), order);
        }
    }
}
