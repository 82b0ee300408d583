/*
 * Builds, once at construction, a read-only snapshot of an order for a bill print template: header
 * data, per-guest product lines, discount and increase rows, VAT groups and totals. The private
 * constructor gets prices and applied discounts from Services and derives every field from those
 * two results. After that, the IBill properties only return stored values, except the extension
 * blocks, which read a lazy collection when accessed. Create checks its arguments and wraps the
 * common data in ChequeSettings. Guest builds Product and Modifier lines on OrderItem and merges
 * identical simple products with ProductGroupingEqualityComparer.
 */
namespace IxteMex.Views.Cheques.Xslt
{
    #region Using directives
    
    using System;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;
    using IxteMex.PrintTemplates;
    using IxteMex.PrintTemplates.Cheques.Xslt;
    using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
    using IProduct = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IProduct;
	using IxteMex.Localization.Resources;

    #endregion

    /// <summary>
    /// All fields are readonly and set in the constructor, so the bill keeps the figures computed
    /// at creation; only the extension blocks are read later, through the Lazy they wrap.
    /// </summary>
    internal sealed class BillCheque : XsltChequeBase, IBill
    {
        #region Members

        private readonly string sectionName;
        private readonly int tableNumber;
        private readonly string waiterName;
        private readonly int orderNumber;
        private readonly DateTime orderOpenTime;
        private readonly ReadOnlyCollection<string> guestCardsInfo;
        private readonly IChequeExtensions extensions;
        private readonly ReadOnlyCollection<IGuest> guests;
        private readonly decimal fullSum;
        private readonly decimal subTotal;
        private readonly decimal totalWithoutDiscounts;
        private readonly decimal prepay;
        private readonly decimal total;
        private readonly ReadOnlyCollection<IDiscountIncrease> categorizedDiscountsAndIncreases;
        private readonly ReadOnlyCollection<IDiscountIncrease> nonCategorizedDiscountsAndIncreases;
        private readonly bool isAdditionalServiceCheque;
        private readonly IAdditionalService additionalServiceInfo;
        private readonly decimal vatSum;
        private readonly ReadOnlyCollection<IVatItem> vats;

        #endregion

        #region Constructors

        /// <summary>
        /// A null additionalServiceChequeItems gives a normal bill over all non-deleted items. A
        /// non-null set limits guest lines and VAT groups to those items and adds an
        /// AdditionalService block. The order must have a RestaurantSection and a first table,
        /// because both are read directly.
        /// </summary>
        private BillCheque(IChequeSettings settings,
            IBaseOrder order,
            Lazy<IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions>> chequeExtensions,
            IReadOnlyCollection<ICookingOrderItem> additionalServiceChequeItems)
            : base(settings)
        {
            this.sectionName = order.RestaurantSection.Name;
            this.tableNumber = order.Tables.First.Num;
            // A missing waiter is printed as an empty name.
            this.waiterName = order.Waiter == null ? String.Empty : order.Waiter.Name;
            this.orderNumber = order.Number;
            this.orderOpenTime = order.OpenTime;

            // Prices and applied discounts are obtained once and passed to every later step, so
            // guest lines, totals and VAT all use the same figures; the list is materialized
            // because it is enumerated many times below.
            IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
            List<IAppliedDiscountItem> appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

            // One entry per card discount, with blank owner texts dropped; the same card appearing
            // twice gives two entries, since nothing removes duplicates.
            this.guestCardsInfo = appliedDiscounts
                .Select(item => item.Discount)
                .OfType<ICardDiscountItem>()
                .Select(discount => discount.Card.GetOwnerInformation())
                .Where(ownerInformation => !ownerInformation.IsNullOrWhiteSpace())
                .ToList()
                .AsReadOnly();

            // Only discounts with a nonzero sum that pass the print filter are split; Item1 is
            // used as the categorized set and Item2 as the rest. The sums below read the
            // unfiltered appliedDiscounts.
            var discounts = appliedDiscounts
                .Where(discount => discount.HasNonZeroDiscountSum())
                .Where(discount => DiscountToPrintFilter(discount.Discount))
                .Split(discount => discount.ShouldDisplayAsCategorized());
            var categorizedDiscountItems = discounts.Item1;
            var nonCategorizedDiscountItems = discounts.Item2;

            // Guests are ordered by OrderRank, and so are each guest's items. An item is kept if
            // it is a time-pay service item or its flyer discount is printable (a null flyer
            // discount passes). It must also be non-deleted on a normal bill, or belong to the
            // additional-service set. Guests left with no items are dropped, so a guest whose
            // items are all deleted does not appear.
            this.guests = order.Guests
                .OrderBy(guest => guest.OrderRank)
                .Select(guest => new
                    {
                        Guest = guest,
                        Products = order.Items
                            .Where(item => item.GuestId == guest.Id)
                            .OrderBy(item => item.OrderRank)
                            .Where(item => item is ITimePayServiceOrderItem || DiscountToPrintFilter(item.FlyerDiscount))
                            .Where(item => additionalServiceChequeItems == null ? !item.IsDeleted() : additionalServiceChequeItems.Contains(item))
                            .ToList()
                    })
                .Where(pair => pair.Products.Count > 0)
                .Select(pair => new Guest(pair.Guest, 
                    categorizedDiscountItems,
                    nonCategorizedDiscountItems, 
                    order.RestaurantSection.OrderItemCommentInCheque,
                    pair.Products,
                    orderPrices))
                .ToList<IGuest>()
                .AsReadOnly();

            // Discounts hidden by the print filter are folded into the full sum. A positive
            // discount sum is a discount, so with a full sum of 1000 and a hidden discount of 100,
            // fullSum is 900.
            this.fullSum =
                Services.Orders.GetFullSum(order, orderPrices) -
                appliedDiscounts.Where(discount => !DiscountToPrintFilter(discount.Discount)).GetDiscountSum();

            // Printable categorized discounts are subtracted on top; continuing the example, a 90
            // categorized discount gives 810. An increase has a negative sum, so it raises the
            // subtotal.
            this.subTotal = fullSum - appliedDiscounts
                .Where(discount => DiscountToPrintFilter(discount.Discount) && discount.ShouldDisplayAsCategorized())
                .GetDiscountSum();

            this.totalWithoutDiscounts = Services.Orders.GetResultSumWithoutExcludedVat(order, appliedDiscounts, orderPrices);

            // The prepay is subtracted and the result clamped at zero: a result sum of 500 with a
            // prepay of 600 prints a total of 0 while Prepay stays 600.
            this.prepay = order.GetPrepaySum();
            decimal totalBeforePrepay = Services.Orders.GetResultSum(order, appliedDiscounts, orderPrices);
            this.total = Math.Max(totalBeforePrepay - prepay, 0);

            // Percents are taken against fullSum, which already excludes hidden discounts.
            // Math.Abs is needed because DiscountIncrease rejects negatives and carries the sign
            // in IsDiscount. OrderByDescending on the bool puts discounts before increases and,
            // being a stable sort, keeps the original order within each kind. Only categorized
            // rows pass ShouldBeDetailedInPrecheque as printDetailed.
            this.categorizedDiscountsAndIncreases = categorizedDiscountItems.Select(
                discountItem => new DiscountIncrease(discountItem.IsDiscount(),
                    Math.Abs(DiscountHelper.CalculateDiscountPercent(fullSum, discountItem.GetDiscountSum())),
                    Math.Abs(discountItem.GetDiscountSum()),
                    discountItem.Discount.Type.PrintableName,
                    discountItem.Discount.ShouldBeDetailedInPrecheque()))
                .OrderByDescending(di => di.IsDiscount)
                .ToList<IDiscountIncrease>()
                .AsReadOnly();

            // Non-categorized rows use the default printDetailed of true, so they always print
            // with their percent.
            this.nonCategorizedDiscountsAndIncreases = nonCategorizedDiscountItems.Select(
                discountItem => new DiscountIncrease(discountItem.IsDiscount(),
                    Math.Abs(DiscountHelper.CalculateDiscountPercent(fullSum, discountItem.GetDiscountSum())),
                    Math.Abs(discountItem.GetDiscountSum()),
                    discountItem.Discount.Type.PrintableName))
                .OrderByDescending(di => di.IsDiscount)
                .ToList<IDiscountIncrease>()
                .AsReadOnly();

            // The lazy collection is not evaluated here; its Value is first read when a template
            // reads one of the extension properties.
            this.extensions = new ChequeExtensions(chequeExtensions);

            // VAT is taken from the additional-service items if given (Cast throws if any is not
            // an IDishOrderEntry); otherwise it comes from all order items with their included
            // children. Entries whose tax is included in the sum are skipped, so only tax added on
            // top is grouped.
            var vatItemsForGrouping =
                (additionalServiceChequeItems?.Cast<IDishOrderEntry>() ?? order.Items.WithIncludedChildren())
                .Where(entry => !entry.IsTaxIncluded(order, OrderTaxTypeIncluded.InSum));

            // Entries are grouped by fixed VAT rate, with a missing rate counted as 0. Each group
            // sums the excluded tax of its entries. For example, entries at 10, 10 and 20 give two
            // items: 10 with the sum of two entries, and 20 with one.
            this.vats = vatItemsForGrouping
                .GroupBy(entry => entry.FixedVat.GetValueOrDefault())
                .Where(e => e.Key > 0 /* Не считается ндс 0%*/)
                .Select(e => new VatItem(e.Key, e.Sum(
                    entry => Services.Orders.GetExcludedTaxSumForOrderEntry(entry, order, appliedDiscounts, orderPrices))))
                .ToList<IVatItem>()
                .AsReadOnly();

            // Only groups that were kept count toward vatSum, so entries at rate 0 add nothing.
            this.vatSum = vats.Sum(v => v.VatSum);

            // On an additional-service cheque, the printed sum is the cost with children of the
            // given items plus vatSum; that vatSum was computed over those same items.
            if (additionalServiceChequeItems != null)
            {
                this.isAdditionalServiceCheque = true;
                this.additionalServiceInfo = new AdditionalService(
                    order,
                    additionalServiceChequeItems.Sum(p => p.CalculateCostWithChildren(orderPrices)) + vatSum);
            }
        }

        #endregion
        
        #region IBill Members
        public IChequeExtensions Extensions => extensions;
        public string SectionName => sectionName;
        public int TableNumber => tableNumber;
        public string WaiterName => waiterName;
        public int OrderNumber => orderNumber;
        public DateTime OrderOpenTime => orderOpenTime;
        public IEnumerable<string> GuestCardsInfo => guestCardsInfo;
        public IEnumerable<IGuest> Guests => guests;
        public decimal FullSum => fullSum;
        public decimal SubTotal => subTotal;
        public decimal TotalWithoutDiscounts => totalWithoutDiscounts;
        public decimal Prepay => prepay;
        public decimal VatSum => vatSum;
        public decimal Total => total;
        public IEnumerable<IDiscountIncrease> CategorizedDiscountsAndIncreases => categorizedDiscountsAndIncreases;
        public IEnumerable<IDiscountIncrease> NonCategorizedDiscountsAndIncreases => nonCategorizedDiscountsAndIncreases;
        public bool IsAdditionalServiceCheque => isAdditionalServiceCheque;
        public IAdditionalService AdditionalServiceInfo => additionalServiceInfo;
        public IEnumerable<IVatItem> Vats => vats;
        /// <summary>
        /// Returns null, not an empty sequence, so a consumer of this property has to handle null.
        /// </summary>
        public IEnumerable<IDiscountMarketingCampaign> DiscountMarketingCampaigns => null;
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Returns true for a null discount (an item with no flyer discount) and for any non-flyer
        /// type; a flyer type passes only when PrintPrecheque is set. Negated, the same test picks
        /// the hidden discounts that fullSum folds into the price.
        /// </summary>
        private static bool DiscountToPrintFilter(IDiscountItem discountItem)
        {
            if (discountItem == null)
                return true;

            var flyerDiscountType = discountItem.Type as IFlyerDiscountType;
            return flyerDiscountType == null || flyerDiscountType.PrintPrecheque;
        }

        #endregion

        #region Factory Method
        
        /// <summary>
        /// data, order and chequeExtensions must be non-null; additionalServiceChequeItems may be
        /// null, which selects a normal bill.
        /// </summary>
        internal static IBill Create(ChequeCommonData data,
            IBaseOrder order,
            Lazy<IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions>> chequeExtensions,
            IReadOnlyCollection<ICookingOrderItem> additionalServiceChequeItems)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));

            return new BillCheque(new ChequeSettings(data), order, chequeExtensions, additionalServiceChequeItems);
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Each property yields one block per extension entry and re-runs the projection on every
        /// enumeration; Lazy computes the underlying collection only once.
        /// </summary>
        private sealed class ChequeExtensions : IChequeExtensions
        {
            private readonly Lazy<IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions>> chequeExtensions;

            internal ChequeExtensions(Lazy<IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions>> chequeExtensions)
            {
                this.chequeExtensions = chequeExtensions;
            }

            public IEnumerable<XElement> BeforeHeader => this.chequeExtensions.Value.Select(billCheque => billCheque.BeforeHeader);

            public IEnumerable<XElement> AfterHeader => this.chequeExtensions.Value.Select(billCheque => billCheque.AfterHeader);
            
            public IEnumerable<XElement> BeforeFooter => this.chequeExtensions.Value.Select(billCheque => billCheque.BeforeFooter);
            
            public IEnumerable<XElement> AfterFooter => this.chequeExtensions.Value.Select(billCheque => billCheque.AfterFooter);
        }

        /// <summary>
        /// The client card number is set only for an ICommonOrder that is a table-service order;
        /// other orders get an empty string.
        /// </summary>
        private sealed class AdditionalService : IAdditionalService
        {
            private readonly string clientBindCardInfo;
            private readonly decimal additionalSum;
            private readonly bool hasLimitSum;
            private readonly decimal limitLeftSum;

            internal AdditionalService(IBaseOrder order, decimal sum)
            {
                var commonOrder = order as ICommonOrder;
                this.clientBindCardInfo = commonOrder != null && commonOrder.IsTableServiceOrder() ? commonOrder.ClientCardNumber : string.Empty;

                // With no limit, HasLimitSum is false and LimitLeftSum becomes 0 minus the result
                // sum, a negative value, so readers should check HasLimitSum first. A limit of
                // 2000 against a result of 1500 leaves 500.
                var limit = order.GetClientPaymentsLimit();
                this.hasLimitSum = limit.HasValue;

                this.limitLeftSum = limit.GetValueOrDefault() - Services.Orders.GetResultSum(order);
                this.additionalSum = sum;
            }

            public string ClientBindCardInfo => this.clientBindCardInfo;

            public decimal AdditionalSum => this.additionalSum;

            public bool HasLimitSum => this.hasLimitSum;

            public decimal LimitLeftSum => this.limitLeftSum;
        }

        /// <summary>
        /// A VAT rate with the tax summed for it; only rates above zero reach this type.
        /// </summary>
        private sealed class VatItem : IVatItem
        {
            private readonly decimal vatPercent;
            private readonly decimal vatSum;

            internal VatItem(decimal vatPercent, decimal vatSum)
            {
                this.vatPercent = vatPercent;
                this.vatSum = vatSum;
            }

            public decimal VatPercent => vatPercent;

            public decimal VatSum => vatSum;
        }

        private sealed class Guest : IGuest
        {
            #region Bill.Guest Members

            private readonly string name;
            private readonly ReadOnlyCollection<IProduct> products;
            private readonly ReadOnlyCollection<IDiscountIncrease> nonCategorisedDiscountsAndIncreases;
            private readonly decimal subtotal;
            private readonly decimal total;

            /// <summary>
            /// subtotal is each product's cost with children minus the categorized discounts on the
            /// product and its included children; total then removes the non-categorized ones.
            /// Non-categorized percents use guestTotal, the undiscounted cost, as their base, while
            /// the bill-level rows use fullSum.
            /// </summary>
            internal Guest(IBaseOrderGuest guest,
                ICollection<IAppliedDiscountItem> categorisedDiscountItems,
                IEnumerable<IAppliedDiscountItem> nonCategorisedDiscountItems,
                bool orderItemCommentInCheque,
                ICollection<IRootOrderItem> guestProducts,
                IOrderPrices orderPrices)
            {
                this.name = guest.Name;
                // A GroupBy group always has at least one member. A group that passes AtMost(1)
                // reuses its key Product as it is; other groups are merged through the grouping
                // constructor. GroupBy keeps first-occurrence order, so a merged line sits where
                // its first product was.
                this.products = guestProducts
                    .Select(product => new Product(product, categorisedDiscountItems, orderItemCommentInCheque, orderPrices))
                    .GroupBy(product => product, ProductGroupingEqualityComparer.Instance)
                    .Select(group => group.AtMost(1) ? group.Key : new Product(group))
                    .ToList<IProduct>()
                    .AsReadOnly();
                
                this.subtotal = guestProducts.Sum(
                    product => product.CalculateCostWithChildren(orderPrices) - product.WithIncludedChildren().Sum(orderEntry => categorisedDiscountItems.Sum(discountItem => discountItem.GetDiscountSumFor(orderEntry))));

                this.total = subtotal - guestProducts.WithIncludedChildren().Sum(orderEntry => nonCategorisedDiscountItems.Sum(discountItem => discountItem.GetDiscountSumFor(orderEntry)));

                decimal guestTotal = guestProducts.Sum(product => product.CalculateCostWithChildren(orderPrices));

                // Every non-categorized discount of the order gives one row per guest, even when
                // this guest's share of it is zero.
                this.nonCategorisedDiscountsAndIncreases = nonCategorisedDiscountItems.Select(discountItem =>
                {
                    decimal discountSum = guestProducts
                        .WithIncludedChildren()
                        .Sum(orderEntry => discountItem.GetDiscountSumFor(orderEntry));

                    return new DiscountIncrease(discountItem.IsDiscount(),
                        Math.Abs(DiscountHelper.CalculateDiscountPercent(guestTotal, discountSum)),
                        Math.Abs(discountSum),
                        discountItem.Discount.Type.PrintableName);
                })
                .OrderByDescending(di => di.IsDiscount)
                .ToList<IDiscountIncrease>()
                .AsReadOnly();
            }

            public string Name => name;

            public IEnumerable<IProduct> Products => products;

            public IEnumerable<IDiscountIncrease> NonCategorisedDiscountsAndIncreases => nonCategorisedDiscountsAndIncreases;

            public decimal Subtotal => subtotal;

            public decimal Total => total;

            #endregion
            
            #region OrderItem

            /// <summary>
            /// Shared base for product and modifier lines. It rejects a blank name, a null discount
            /// list, an amount of zero or below, and a negative sum, so such an item makes bill
            /// creation throw.
            /// </summary>
            private abstract class OrderItem
            {
                private readonly decimal amount;
                private readonly decimal sum;
                private readonly string name;
                private readonly ReadOnlyCollection<IDiscountIncrease> categorisedDiscountsAndIncreases;

                protected OrderItem(decimal amount, decimal sum, string name, IEnumerable<DiscountIncrease> categorisedDiscountsAndIncreases)
                {
                    if (name == null)
                        throw new ArgumentNullException("name");
                    if (name.Trim().Length == 0)
                        throw new ArgumentOutOfRangeException("name", name, "name is empty");

                    if (categorisedDiscountsAndIncreases == null)
                        throw new ArgumentNullException("categorisedDiscountsAndIncreases");

                    if (amount <= 0)
                        throw new ArgumentOutOfRangeException("amount", amount, "amount must be greater than zero");
                    if (sum < 0)
                        throw new ArgumentOutOfRangeException("sum", sum, "sum must be greater or equal to zero");

                    this.amount = amount;
                    this.sum = sum;
                    this.name = name;

                    this.categorisedDiscountsAndIncreases = categorisedDiscountsAndIncreases
                        .OrderByDescending(di => di.IsDiscount)
                        .ToList<IDiscountIncrease>()
                        .AsReadOnly();
                }

                /// <summary>
                /// An entry with zero cost gets no discount rows. Otherwise a row is kept for each
                /// discount with a nonzero share that ShouldBeDetailedInPrecheque; a positive share
                /// is a discount and a negative one an increase. The query is lazy, and the
                /// OrderItem constructor materializes it.
                /// </summary>
                protected static IEnumerable<DiscountIncrease> GetCategorisedDiscountsAndIncreasesFor(IDishOrderEntry orderEntry,
                    IEnumerable<IAppliedDiscountItem> categorisedDiscountItems,
                    IOrderPrices orderPrices)
                {
                    decimal cost = orderPrices[orderEntry].Cost;

                    if (cost == 0)
                    {
                        return Enumerable.Empty<DiscountIncrease>();
                    }

                    return
                        from discountItem in categorisedDiscountItems
                        let discountSum = discountItem.GetDiscountSumFor(orderEntry)
                        where discountSum != 0 && discountItem.Discount.ShouldBeDetailedInPrecheque()
                        select new DiscountIncrease(discountSum > 0 ? true : false,
                            Math.Abs(DiscountHelper.CalculateDiscountPercent(cost, discountSum)),
                            Math.Abs(discountSum),
                            discountItem.Discount.Type.PrintableName);
                }

                public decimal Amount => amount;

                public decimal Sum => sum;

                public string Name => name;

                public IEnumerable<IDiscountIncrease> CategorisedDiscountsAndIncreases => categorisedDiscountsAndIncreases;
            }
            #endregion

            #region Product

            private sealed class Product : OrderItem, IProduct
            {
                #region Bill.Guest.Product Members

                private readonly ReadOnlyCollection<IModifier> modifiers;
                private readonly string comment;

                /// <summary>
                /// Amounts and sums are added and discount rows merged by name. For example, Cola
                /// ×2 at 100 and Cola ×1 at 50 become one line ×3 at 150. Empty modifiers and a
                /// null comment fit here because the comparer only groups products that have
                /// neither.
                /// </summary>
                internal Product(IGrouping<Product, Product> group)
                    : base(group.Sum(p => p.Amount), group.Sum(p => p.Sum), group.Key.Name, GetProductDiscounts(group))
                {
                    this.modifiers = new List<IModifier>().AsReadOnly();
                }

                internal Product(IRootOrderItem product,
                    ICollection<IAppliedDiscountItem> categorisedDiscountItems,
                    bool orderItemCommentInCheque,
                    IOrderPrices orderPrices)
                    : base(product.Amount,
                        orderPrices[product].Cost,
                        product.Dish.Name,
                        GetCategorisedDiscountsAndIncreasesFor(product, categorisedDiscountItems, orderPrices))
                {
                    // Modifiers are the included children that are IChildOrderEntry and pass
                    // OrderItemChildrenFilter, each priced and discounted on its own.
                    this.modifiers = product.WithIncludedChildren()
                        .OfType<IChildOrderEntry>()
                        .Where(child => OrderItemChildrenFilter(child, product, orderPrices))
                        .Select(modifier => new Modifier(modifier, categorisedDiscountItems, orderPrices))
                        .ToList<IModifier>()
                        .AsReadOnly();

                    // A comment is kept only if the section enables item comments in the cheque
                    // and the item is a cooking item with a non-deleted comment; otherwise it
                    // stays null.
                    if (orderItemCommentInCheque && product is ICookingOrderItem cookingItem && cookingItem.Comment != null && !cookingItem.Comment.Deleted)
                    {
                        this.comment = cookingItem.Comment.Comment;
                    }
                }
                
                /// <summary>
                /// A child is hidden when it is not printable on the pre-cheque and its price is
                /// zero; a non-printable child with a price still shows. Choice-binding children
                /// are also hidden when IsPayFreeModifierThatMustBeHidden holds for the parent
                /// amount, their cost and their default amount.
                /// </summary>
                private static bool OrderItemChildrenFilter(IDishOrderEntry child, IRootOrderItem parent, IOrderPrices orderPrices)
                {
                    if (!child.Dish.PrechequePrintable && orderPrices[child].Price == 0)
                    {
                        return false;
                    }

                    var choiceBindingEntry = child as IChoiceBindingEntry;
                    return choiceBindingEntry == null
                           || !choiceBindingEntry.IsPayFreeModifierThatMustBeHidden(parent.Amount, orderPrices[choiceBindingEntry].Cost, choiceBindingEntry.GetDefaultAmount(parent));
                }

                /// <summary>
                /// Rows with the same name are merged by adding their sums; IsDiscount and Percent
                /// come from the first row rather than being recomputed.
                /// </summary>
                private static IEnumerable<DiscountIncrease> GetProductDiscounts(IEnumerable<Product> group)
                {
                    return from discount in @group.SelectMany(x => x.CategorisedDiscountsAndIncreases)
                           group discount by discount.Name
                               into x
                               select new DiscountIncrease(x.First().IsDiscount,
                                    x.First().Percent,
                                    x.Sum(y => y.Sum),
                                    x.Key);
                }

                #endregion

                #region Bill.Guest.Product.IModifier Members

                public IEnumerable<IModifier> Modifiers => modifiers;
                
                #endregion

                #region Bill.Guest.Product.IComment Members

                /// <summary>
                /// A null or whitespace comment counts as absent, which also lets the product be
                /// grouped.
                /// </summary>
                public bool CommentExists => !comment.IsNullOrWhiteSpace();

                public string Comment => comment;

                #endregion

                #region Modifier

                private sealed class Modifier : OrderItem, IModifier
                {
                    /// <summary>
                    /// The amount is passed through WeightRound before OrderItem checks that it is
                    /// above zero.
                    /// </summary>
                    internal Modifier(IChildOrderEntry modifier, IEnumerable<IAppliedDiscountItem> categorisedDiscountItems, IOrderPrices orderPrices)
                        : base(modifier.Amount.WeightRound(), orderPrices[modifier].Cost, modifier.Dish.Name, GetCategorisedDiscountsAndIncreasesFor(modifier, categorisedDiscountItems, orderPrices))
                    {
                    }
                }

                #endregion
            }
            #endregion

            /// <summary>
            /// Two products merge only if both amounts are integral, their names match, neither has
            /// modifiers or a comment, their discount rows have the same set of names, and their
            /// unit prices (Sum / Amount) are equal. So 2 at 200 and 1 at 100 merge, and an amount
            /// of 0.5 never merges.
            /// </summary>
            private sealed class ProductGroupingEqualityComparer : IEqualityComparer<Product>
            {
                private readonly IEqualityComparer<IDiscountIncrease> discountsComparer = EqualityComparerByKey<IDiscountIncrease>.Create(discount => discount.Name);

                private ProductGroupingEqualityComparer()
                {
                }

                public bool Equals(Product x, Product y)
                {
                    if (ReferenceEquals(x, y))
                    {
                        return true;
                    }

                    if (x == null || y == null)
                    {
                        return false;
                    }

                    if (x.Amount.IsIntegral() && y.Amount.IsIntegral() &&
                        x.Name == y.Name &&
                        x.Modifiers.IsEmpty() && y.Modifiers.IsEmpty() &&
                        !x.CommentExists && !y.CommentExists)
                    {
                        return
                            x.CategorisedDiscountsAndIncreases.ToHashSet(discountsComparer).SetEquals(y.CategorisedDiscountsAndIncreases)
                            &&
                            x.Sum / x.Amount == y.Sum / y.Amount;
                    }

                    return false;
                }

                /// <summary>
                /// The hash uses only name, integrality and unit price, which are equal for any two
                /// products Equals accepts. Dividing by Amount cannot fail, because OrderItem
                /// requires it to be above zero.
                /// </summary>
                public int GetHashCode(Product product)
                {
                    if (product == null)
                        throw new ArgumentNullException("product");

                    return
                        ((product.Name.GetHashCode() * 397) ^ product.Amount.IsIntegral().GetHashCode()) * 397
                        ^ (product.Sum / product.Amount).GetHashCode();
                }

                public static readonly IEqualityComparer<Product> Instance = new ProductGroupingEqualityComparer();
            }
        }

        /// <summary>
        /// The sign is carried by isDiscount and not by the numbers, so percent and sum must be
        /// nonnegative and name non-null, or the constructor throws.
        /// </summary>
        private sealed class DiscountIncrease : IDiscountIncrease
        {
            #region Bill.DiscountIncrease Members

            private readonly bool isDiscount;
            private readonly decimal percent;
            private readonly decimal sum;
            private readonly string name;
            private readonly bool printDetailed;

            internal DiscountIncrease(bool isDiscount, decimal percent, decimal sum, string name, bool printDetailed = true)
            {
                if (name == null)
                    throw new ArgumentNullException("name");
                if (percent < 0)
                    throw new ArgumentOutOfRangeException("percent", percent, "percent must be nonnegative");
                if (sum < 0)
                    throw new ArgumentOutOfRangeException("sum", sum, "sum must be nonnegative");

                this.isDiscount = isDiscount;
                this.percent = percent;
                this.sum = sum;
                this.name = name;
                this.printDetailed = printDetailed;
            }

            public bool IsDiscount => isDiscount;

            public string Name => name;

            public decimal Sum => sum;

            public decimal Percent => percent;

            public bool PrintDetailed => this.printDetailed;

            /// <summary>
            /// A discount of 50 prints as "-" followed by the formatted 50, and an increase with
            /// "+".
            /// </summary>
            public string SumString => GetSign() + sum.FormatPrice();

            /// <summary>
            /// Returns null when the row is not detailed; otherwise the name followed, in
            /// parentheses, by the sign and formatted percent.
            /// </summary>
            public string DescriptionStringForOrderItem
            {
                get
                {
                    if (!printDetailed)
                        return null;
                    else
                        return string.Format("{0} ({1}{2})", name, GetSign(), percent.FormatPercent());
                }
            }

            /// <summary>
            /// The localized pattern depends on the kind (discount or increase) and on detail: the
            /// short form gets only the name, the detailed form gets the name and formatted
            /// percent.
            /// </summary>
            public string DescriptionString
            {
                get
                {
                    if (!printDetailed)
                        return string.Format(this.IsDiscount ? ChequeLocalResources.BillFooterDiscountNamePatternShort : ChequeLocalResources.BillFooterIncreaseNamePatternShort,
                            this.name);
                    return string.Format(this.IsDiscount ? ChequeLocalResources.BillFooterDiscountNamePatternDetailed : ChequeLocalResources.BillFooterIncreaseNamePatternDetailed,
                        this.name, percent.FormatPercent());
                }
            }
            #endregion

            private string GetSign() => this.IsDiscount ? "-" : "+";
        }

        #endregion
    }
}
