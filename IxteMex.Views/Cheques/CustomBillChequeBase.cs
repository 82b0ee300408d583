/*
 * Builds the printed bill cheque for an order and hands it out as a PrintItem. The constructor
 * captures the order in a nested Bill model. Bill prices the order, applies discounts, splits them
 * into categorised and non-categorised ones, and builds the Guest, Product and Modifier rows. The
 * cheque itself keeps the room number, the guest name, the payment sums per type, and the total of
 * the payments of the subclass's type. GetPrintItem then assembles a Doc from header, body and
 * footer; the body is one three-column table (name, amount, price) whose cells come lazily from a
 * chain of iterators. Subclasses choose the payment type behind the printed total and whether a
 * signature line appears, and they may add cells below the guest details.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using Column = Brarovo.Framework.Common.Print.Tags.Xml.Column;
using StringExtensions = Brarovo.Framework.Common.StringExtensions;
using Pair = Brarovo.Framework.Common.Print.Tags.Xml.Pair;

namespace IxteMex.Views.Cheques
{
    /// <summary>
    /// Every value the print needs is computed once in the constructor, so later changes to the
    /// order do not reach an already built cheque; derived classes only supply PaymentItemType,
    /// PrintGuestSignature and optionally GetChequeAdditionalInfo.
    /// </summary>
    public abstract class CustomBillChequeBase : ChequeBase
    {
        private readonly Bill billData;
        private readonly Brarovo.CashServer.Services.Data.IRestaurantSection section;
        private readonly string chequeNumber;
        private readonly string roomNumber;
        private readonly string guestName;
        /// <summary>
        /// Keyed by payment type name, so several payments of one type collapse into one printed
        /// row; for example, two payments of 100 and 50 with the same type name are stored as a
        /// single entry of 150.
        /// </summary>
        private readonly Dictionary<string, decimal> additionalPayments;
        /// <summary>
        /// Sum of the non-prepay payments whose runtime type equals PaymentItemType; this, not
        /// Bill.Total, is the amount printed on the final total row.
        /// </summary>
        private readonly decimal totalSum;

        protected CustomBillChequeBase(
            IBaseOrder order,
            string chequeNumber,
            string roomNumber,
            string guestName)
        {
            billData = new Bill(order);
            section = order.RestaurantSection;

            this.chequeNumber = chequeNumber;
            this.roomNumber = roomNumber;
            this.guestName = guestName;
            // GroupBy followed by ToDictionary cannot throw on duplicate keys, because each type
            // name already forms a single group before the dictionary is built.
            additionalPayments = order.GetPaymentItems().GroupBy(payment => payment.Type.Name, payment => payment.Sum)
                                      .ToDictionary(group => group.Key, group => group.Sum());
            // GetSum reads the abstract PaymentItemType from inside this base constructor, so the
            // derived override runs before the derived constructor body and must not rely on
            // fields that body sets.
            totalSum = GetSum(order);
        }

        /// <summary>
        /// Column headings and product rows appear only when at least one guest has a product; the
        /// blank separator row and the summary are emitted in every case, so a bill without
        /// products still prints guest details, payments and the total.
        /// </summary>
        private IEnumerable<Cell> GetBodyCells(Bill bill)
        {
            if (
                bill.Guests.SelectMany(x => x.Products).Any())
            {
                foreach (Cell bodyTableHeaderCell in GetBodyTableHeader())
                {
                    yield return bodyTableHeaderCell;
                }

                foreach (var cell in GetBodyTable(bill))
                {
                    yield return cell;
                }   
            }
            yield return PrintUtils.NewLineRow();
            foreach (Cell bodySummaryCell in GetBodySummary(bill))
            {
                yield return bodySummaryCell;
            }
        }

        /// <summary>
        /// Emits one heading row of three cells between two PrintUtils.NewLineRow rows, matching
        /// the three columns set up in GetProductTableMarkup.
        /// </summary>
        private static IEnumerable<Cell> GetBodyTableHeader()
        {
            yield return PrintUtils.NewLineRow();

            yield return new TextCell(ChequeLocalResources.NameColumnHeader);
            yield return new TextCell(ChequeLocalResources.ProductAmount);
            yield return new TextCell(ChequeLocalResources.ResultSum);

            yield return PrintUtils.NewLineRow();
        }

        private static IEnumerable<Cell> GetBodyTable(Bill bill)
        {
            // AtMost(1) is also true for zero guests, where Single would throw; this path is
            // reached only from GetBodyCells after it has found a product, and Bill keeps only
            // guests with products, so exactly one guest is present here.
            if (bill.Guests.AtMost(1))
            {
                foreach (var cell in GetBodyTableForSingleGuest(bill.Guests.Single()))
                {
                    yield return cell;
                }
            }
            else
            {
                foreach (var cell in GetBodyTableForMultipleGuests(bill.Guests))
                {
                    yield return cell;
                }
            }
        }

        /// <summary>
        /// Each product gives a three-cell row: name, amount, and the cost including its children.
        /// Each discount or increase row puts an indented description across the first two columns
        /// and the signed sum in the price column. Modifiers follow in the same shape, indented
        /// under their product.
        /// </summary>
        private static IEnumerable<Cell> GetBodyTableForSingleGuest(Guest guest)
        {
            foreach (Product product in guest.Products)
            {
                yield return new TextCell(product.Name);
                yield return PrintUtils.NewAmountCell(product.Amount);
                yield return PrintUtils.NewPriceCell(product.Sum);

                // Every DiscountIncrease held by an OrderItem is created with the default
                // printDetailed of true, so DescriptionStringForOrderItem does not return null for
                // these rows.
                foreach (DiscountIncrease di in product.CategorisedDiscountsAndIncreases)
                {
                    yield return
                        new Cell(
                            IndentSubItemText(di.DescriptionStringForOrderItem),
                            new ColSpanAttr(2));
                    yield return new TextCell(di.SumString);
                }

                foreach (Modifier modifier in product.Modifiers)
                {
                    yield return new TextCell(IndentSubItemText(modifier.Name));
                    // An amount of exactly one is left blank, so the printed amount column shows
                    // only quantities that differ from a single unit.
                    yield return modifier.Amount == DecimalUtils.IntegralOne
                        ? new TextCell(string.Empty)
                        : PrintUtils.NewAmountCell(modifier.Amount);
                    // Zero-cost modifiers print with an empty price cell instead of a formatted
                    // zero.
                    yield return modifier.Sum == DecimalUtils.IntegralZero
                        ? new TextCell(string.Empty)
                        : PrintUtils.NewPriceCell(modifier.Sum);

                    foreach (DiscountIncrease di in modifier.CategorisedDiscountsAndIncreases)
                    {
                        yield return
                            new Cell(
                                IndentSubItemText(di.DescriptionStringForOrderItem),
                                new ColSpanAttr(2));
                        yield return new TextCell(di.SumString);
                    }
                }
            }
        }

        /// <summary>
        /// The first guest's block is printed directly; every following block is preceded by an Np
        /// cell spanning all three columns, so the separator appears only between guests, never
        /// before the first.
        /// </summary>
        private static IEnumerable<Cell> GetBodyTableForMultipleGuests(ICollection<Guest> guests)
        {
            foreach (var cell in GetPartOfTableForOneOfMultipleGuests(guests.First()))
            {
                yield return cell;
            }

            foreach (Guest guest in guests.Skip(1))
            {
                yield return new Cell(new Np(), new ColSpanAttr(3));

                foreach (var cell in GetPartOfTableForOneOfMultipleGuests(guest))
                {
                    yield return cell;
                }
            }
        }

        /// <summary>
        /// Prints the guest name across the row, the guest's product rows, and a Line in the price
        /// column under them, followed by the guest's own total.
        /// </summary>
        private static IEnumerable<Cell> GetPartOfTableForOneOfMultipleGuests(Guest guest)
        {
            yield return new Cell(guest.Name, new ColSpanAttr(3));

            foreach (Cell cell in GetBodyTableForSingleGuest(guest))
            {
                yield return cell;
            }

            yield return new Cell(string.Empty, new ColSpanAttr(2));
            yield return new Cell(new Line());

            // The subtotal and the guest's non-categorised discounts print only when they change
            // the result; for example, a subtotal of 500 with a non-categorised discount of 50
            // gives a total of 450, so both rows appear, while with no such discount the two
            // values match and only the total row prints.
            if (guest.Subtotal != guest.Total)
            {
                yield return new Cell(ChequeLocalResources.BillFooterTotalPlain, new ColSpanAttr(2));
                yield return PrintUtils.NewPriceCell(guest.Subtotal);

                foreach (DiscountIncrease di in guest.NonCategorisedDiscountsAndIncreases)
                {
                    yield return new Cell(di.DescriptionString, new ColSpanAttr(2));
                    yield return new TextCell(di.SumString);
                }
            }

            yield return new Cell(
                string.Format(
                    ChequeLocalResources.BillFooterTotalGuestPattern,
                    guest.Name),
                new ColSpanAttr(2));
            yield return PrintUtils.NewPriceCell(guest.Total);
        }

        /// <summary>
        /// The order is fixed: guest details, a separator, full sum, categorised discounts and
        /// subtotal, non-categorised discounts, total without discounts, payments, and the final
        /// total.
        /// </summary>
        private IEnumerable<Cell> GetBodySummary(Bill bill)
        {
            foreach (Cell guestInfoCell in GetGuestInfo())
            {
                yield return guestInfoCell;
            }

            yield return PrintUtils.NewLineRow();

            // The full sum is shown only when something reduces it. For example, a full sum of
            // 1000 with a prepay of 300 and no discounts gives a Bill.Total of 700, so the 1000
            // must be printed to explain the gap.
            if (bill.Prepay != DecimalUtils.IntegralZero
                || bill.FullSum != bill.Total)
            {
                yield return new Cell(ChequeLocalResources.BillFooterFullSum, new ColSpanAttr(2));
                yield return PrintUtils.NewPriceCell(bill.FullSum);
            }

            foreach (DiscountIncrease di in bill.CategorizedDiscountsAndIncreases)
            {
                yield return new Cell(di.DescriptionString, new ColSpanAttr(2));
                yield return new TextCell(di.SumString);
            }

            // The subtotal row after the categorised discounts appears only if there was at least
            // one, since otherwise it would repeat the full sum.
            if (bill.CategorizedDiscountsAndIncreases.Any())
            {
                yield return new Cell(ChequeLocalResources.BillFooterTotalPlain, new ColSpanAttr(2));
                yield return PrintUtils.NewPriceCell(bill.SubTotal);
            }

            foreach (DiscountIncrease di in bill.NonCategorizedDiscountsAndIncreases)
            {
                yield return new Cell(di.DescriptionString, new ColSpanAttr(2));
                yield return new TextCell(di.SumString);
            }

            // The total without discounts is printed only when discounts exist and there was a
            // prepay, the case where the final total alone no longer shows the discounted price.
            if (bill.CategorizedDiscountsAndIncreases.Any()
                || bill.NonCategorizedDiscountsAndIncreases.Any())
            {
                if (bill.Prepay != DecimalUtils.IntegralZero)
                {
                    yield return new Cell(ChequeLocalResources.BillFooterTotalWithoutDiscounts, new ColSpanAttr(2));
                    yield return PrintUtils.NewPriceCell(bill.TotalWithoutDiscounts);
                }
            }

            foreach (var cell in GetPayments(bill))
            {
                yield return cell;
            }

            foreach (var cell in GetTotal())
            {
                yield return cell;
            }
        }

        /// <summary>
        /// The prepay row comes first, followed by one row for each payment type name collected in
        /// the constructor.
        /// </summary>
        private IEnumerable<Cell> GetPayments(Bill bill)
        {
            if (bill.Prepay != DecimalUtils.IntegralZero)
            {
                yield return new Cell(ChequeLocalResources.Prepay, new ColSpanAttr(2));
                yield return PrintUtils.NewPriceCell(bill.Prepay);
            }

            foreach (var cell in GetAdditionalPayments())
            {
                yield return cell;
            }
        }

        /// <summary>
        /// Prints totalSum, the payments of PaymentItemType, rather than the computed Bill.Total.
        /// </summary>
        private IEnumerable<Cell> GetTotal()
        {
            yield return new Cell(ChequeLocalResources.BillFooterTotal, new ColSpanAttr(2));
            yield return PrintUtils.NewPriceCell(totalSum);
        }

        /// <summary>
        /// The first column is plain and the other two come from PrintUtils, so every generator
        /// above builds rows whose cells and ColSpanAttr spans add up to three.
        /// </summary>
        private static Table GetProductTableMarkup(IEnumerable<Cell> cells)
        {
            return new Table(
                new Columns(
                    new Column(),
                    PrintUtils.NewAmountColumn(),
                    PrintUtils.NewPriceColumn()),
                // https://youtrack.jetbrains.com/issue/RSRP-363257
                // ReSharper disable once PossibleMultipleEnumeration
                new Cells(cells));
        }

        /// <summary>
        /// Prefixes two spaces so modifier and discount lines sit visibly under their product name.
        /// </summary>
        private static string IndentSubItemText(string subItemText)
        {
            return "  " + subItemText;
        }

        /// <summary>
        /// Builds a fresh Doc from the Bill captured at construction on every call; the cell
        /// iterators are lazy and run again each time the document is enumerated.
        /// </summary>
        public PrintItem GetPrintItem()
        {
            return new PrintItem(GetDoc(billData), section, false);
        }

        private Doc GetDoc(Bill bill)
        {
            return new Doc(GetHeader(bill), GetBody(bill), GetFooter());
        }

        /// <summary>
        /// The order open time is formatted with CultureInfo.CurrentCulture, so the printed date
        /// follows the current thread culture. One line is printed for each card owner found among
        /// the applied card discounts.
        /// </summary>
        private IEnumerable<object> GetHeader(Bill bill)
        {
            yield return new Split(Services.Config.CafeSetup.Instance.BillHeader);
            yield return new Center(ChequeLocalResources.BillHeaderTitle);
            yield return
                new Pair(
                    string.Format(ChequeLocalResources.BillHeaderSectionPattern, bill.SectionName),
                    string.Format(ChequeLocalResources.BillHeaderTablePattern, bill.TableNumber));
            yield return
                new Pair(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        ChequeLocalResources.BillHeaderOrderOpenPattern,
                        bill.OrderOpenTime),
                    string.Format(ChequeLocalResources.BillHeaderOrderNumberPattern, bill.OrderNumber));
            yield return new Left(string.Format(ChequeLocalResources.BillHeaderWaiterPattern, bill.WaiterName));
            foreach (var client in bill.GuestCardsInfo)
            {
                yield return new Left(string.Format(ChequeLocalResources.ClientFormat, client));
            }
            yield return new Left(string.Format(ChequeLocalResources.ChequeNumberTemplate, chequeNumber));
        }

        /// <summary>
        /// Wraps the configured bill footer text between Np elements, adding three more Np elements
        /// after it at the end of the document.
        /// </summary>
        private static IEnumerable<object> GetFooter()
        {
            yield return new Np();
            yield return new Center(new Split(Services.Config.CafeSetup.Instance.BillFooter));
            yield return new Np();
            yield return new Np();
            yield return new Np();
        }

        private IEnumerable<object> GetBody(Bill bill)
        {
            yield return GetProductTableMarkup(GetBodyCells(bill));
        }

        /// <summary>
        /// Hook for derived cheques to add rows under the guest name; the default adds nothing, and
        /// null cells are dropped by GetGuestInfo.
        /// </summary>
        protected virtual IEnumerable<Cell> GetChequeAdditionalInfo()
        {
            yield break;
        }
        
        /// <summary>
        /// Room and guest name each take a full row; the guest name is wrapped in Split so long
        /// names can break across lines.
        /// </summary>
        private IEnumerable<Cell> GetGuestInfo()
        {
            yield return new Cell(string.Format(ChequeLocalResources.RoomTemplate, roomNumber), new ColSpanAttr(3));
            yield return new Cell(new Split(string.Format(ChequeLocalResources.GuestNameTemplate, guestName)), new ColSpanAttr(3));
            foreach (var extenralInfo in GetChequeAdditionalInfo().Where(extenralInfo => extenralInfo != null))
            {
                yield return extenralInfo;
            }

            // The signature block is an Np separator, then a label cell followed by an underscore
            // Line spanning the amount and price columns.
            if (PrintGuestSignature)
            {
                yield return new Cell(new Np(), new ColSpanAttr(3));
                yield return new TextCell(ChequeLocalResources.GuestSign);
                yield return new Cell(new Line("_"), new ColSpanAttr(2));
            }
        }

        private IEnumerable<Cell> GetAdditionalPayments()
        {
            foreach (var kvp in additionalPayments)
            {
                yield return new Cell(kvp.Key, new ColSpanAttr(2));
                yield return PrintUtils.NewPriceCell(kvp.Value);
            }
        }

        /// <summary>
        /// Uses an exact type comparison, so subclasses of PaymentItemType are not counted. For
        /// example, payments of 200 (matching type), 100 (matching type but prepay) and 50 (another
        /// type) give 200.
        /// </summary>
        private decimal GetSum(IBaseOrder order)
            => order.Payments.Where(payment => !payment.Prepay && payment.GetType() == PaymentItemType).Select(
                payment => payment.Sum).Sum();
        
        /// <summary>
        /// Compared with GetType() of each payment in GetSum; read during base construction, see
        /// the constructor.
        /// </summary>
        protected abstract Type PaymentItemType { get; }

        protected abstract bool PrintGuestSignature { get; }

        /// <summary>
        /// Decides whether a discount may appear on the bill. Null means the item carries no
        /// discount and passes, discounts that are not flyer discounts pass, and flyer discounts
        /// pass only when their PrintPrecheque flag is set.
        /// </summary>
        private static bool DiscountToPrintFilter(IDiscountItem discountItem)
        {
            if (discountItem == null)
            {
                return true;
            }

            var flyerDiscountType = discountItem.Type as IFlyerDiscountType;
            return flyerDiscountType == null || flyerDiscountType.PrintPrecheque;
        }

        /// <summary>
        /// Values computed once from the order and its prices and discounts, read by the cell
        /// generators of the outer class.
        /// </summary>
        private sealed class Bill
        {
            private readonly string sectionName;
            private readonly int tableNumber;
            private readonly string waiterName;
            private readonly int orderNumber;
            private readonly DateTime orderOpenTime;
            private readonly ReadOnlyCollection<string> guestCardsInfo;
            private readonly ReadOnlyCollection<Guest> guests;
            private readonly decimal fullSum;
            private readonly decimal subTotal;
            private readonly decimal totalWithoutDiscounts;
            private readonly decimal prepay;
            private readonly decimal total;
            private readonly ReadOnlyCollection<DiscountIncrease> categorizedDiscountsAndIncreases;
            private readonly ReadOnlyCollection<DiscountIncrease> nonCategorizedDiscountsAndIncreases;

            public Bill(IBaseOrder order)
            {
                if (order == null)
                {
                    throw new ArgumentNullException("order");
                }

                sectionName = order.RestaurantSection.Name;
                tableNumber = order.Tables.First.Num;
                waiterName = order.Waiter == null ? string.Empty : order.Waiter.Name;
                orderNumber = order.Number;
                orderOpenTime = order.OpenTime;

                // Prices are computed or fetched first because applying discounts needs them; both
                // results feed every sum and row below.
                IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                List<IAppliedDiscountItem> appliedDiscountInfoProviders =
                    Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

                // Collects owner information only from card discounts, skipping blank entries, for
                // the client lines in the header.
                guestCardsInfo =
                    appliedDiscountInfoProviders
                       .Select(item => item.Discount)
                       .OfType<ICardDiscountItem>()
                       .Select(discount => discount.Card.GetOwnerInformation())
                       .Where(ownerInformation => !ownerInformation.IsNullOrWhiteSpace())
                       .ToList()
                       .AsReadOnly();

                // Discounts with a zero sum or hidden by DiscountToPrintFilter are removed before
                // the split; Item1 then serves as the categorised list and Item2 as the
                // non-categorised one.
                var itemsSplit =
                    appliedDiscountInfoProviders
                       .Where(discount => discount.HasNonZeroDiscountSum())
                       .Where(discount => DiscountToPrintFilter(discount.Discount))
                       .Split(discount => discount.ShouldDisplayAsCategorized());
                List<IAppliedDiscountItem> categorizedDiscountItems = itemsSplit.Item1;
                List<IAppliedDiscountItem> nonCategorizedDiscountItems = itemsSplit.Item2;

                // Per guest, deleted items and product items whose flyer discount must not be
                // printed are dropped. Guests left with no items are removed, so the body never
                // prints an empty guest block.
                guests =
                    order
                       .Guests
                       .Select(
                           guest => new
                           {
                               guest,
                               products =
                                   order
                                      .Items
                                      .Where(item => item.GuestId == guest.Id)
                                      .Where(item => !item.IsDeleted())
                                      .Where(item => !(item is IProductOrderItem) || DiscountToPrintFilter(((IProductOrderItem) item).FlyerDiscount))
                                      .ToList()
                           }
                           ).Where(pair => pair.products.Count > 0).Select(
                               pair => new Guest(
                                   pair.guest,
                                   categorizedDiscountItems,
                                   nonCategorizedDiscountItems,
                                   order.RestaurantSection.OrderItemCommentInCheque,
                                   pair.products,
                                   orderPrices)).ToList()
                           .AsReadOnly();

                // Hidden flyer discounts are taken out of the full sum, so the printed prices
                // already include them. For example, a full sum of 1000 with a hidden flyer
                // discount of 100 prints as 900.
                fullSum = Services.Orders.GetFullSum(order, orderPrices)
                          - appliedDiscountInfoProviders
                             .Where(discount => !DiscountToPrintFilter(discount.Discount))
                             .GetDiscountSum();
                // subTotal is the full sum minus the printable categorised discounts; zero-sum
                // entries here leave it unchanged.
                subTotal = fullSum
                           - appliedDiscountInfoProviders
                              .Where(discount => DiscountToPrintFilter(discount.Discount))
                              .Where(discount => discount.ShouldDisplayAsCategorized())
                              .GetDiscountSum();
                totalWithoutDiscounts =
                    Services.Orders.GetResultSumWithoutExcludedVat(order, appliedDiscountInfoProviders, orderPrices);
                prepay = order.GetPrepaySum();
                decimal orderResultSum = Services.Orders.GetResultSum(order, orderPrices, appliedDiscountInfoProviders);
                
                // Clamped so a prepay larger than the result prints zero rather than a negative
                // value; for example, a result of 500 and a prepay of 700 give 0.
                total = Math.Max(
                    orderResultSum - prepay,
                    DecimalUtils.IntegralZero);
                // Percents are taken relative to fullSum, and sums are stored as absolute values
                // with the sign kept in IsDiscount. Sorting by IsDiscount descending lists
                // discounts before increases.
                categorizedDiscountsAndIncreases =
                    categorizedDiscountItems.Select(
                        provider => new DiscountIncrease(
                            provider.IsDiscount(),
                            Math.Abs(
                                DiscountHelper.CalculateDiscountPercent(fullSum, provider.GetDiscountSum(), true)),
                            Math.Abs(provider.GetDiscountSum()),
                            provider.Discount.Type.PrintableName,
                            provider.Discount.ShouldBeDetailedInPrecheque()))
                                            .OrderByDescending(di => di.IsDiscount)
                                            .ToList()
                                            .AsReadOnly();
                // Unlike the categorised list, these entries never pass a printDetailed flag, so
                // they always print with their percent.
                nonCategorizedDiscountsAndIncreases =
                    nonCategorizedDiscountItems.Select(
                        provider => new DiscountIncrease(
                            provider.IsDiscount(), 
                            Math.Abs(DiscountHelper.CalculateDiscountPercent(fullSum, provider.GetDiscountSum(), true)),
                            Math.Abs(provider.GetDiscountSum()),
                            provider.Discount.Type.PrintableName))
                                               .OrderByDescending(di => di.IsDiscount)
                                               .ToList()
                                               .AsReadOnly();
            }

            public string SectionName
            {
                get { return sectionName; }
            }

            public int TableNumber
            {
                get { return tableNumber; }
            }

            public string WaiterName
            {
                get { return waiterName; }
            }

            public int OrderNumber
            {
                get { return orderNumber; }
            }

            public DateTime OrderOpenTime
            {
                get { return orderOpenTime; }
            }

            public IEnumerable<string> GuestCardsInfo
            {
                get { return guestCardsInfo; }
            }

            public ReadOnlyCollection<Guest> Guests
            {
                get { return guests; }
            }

            public decimal FullSum
            {
                get { return fullSum; }
            }

            public decimal SubTotal
            {
                get { return subTotal; }
            }

            public decimal TotalWithoutDiscounts
            {
                get { return totalWithoutDiscounts; }
            }

            public decimal Prepay
            {
                get { return prepay; }
            }

            public decimal Total
            {
                get { return total; }
            }

            public IEnumerable<DiscountIncrease> CategorizedDiscountsAndIncreases
            {
                get { return categorizedDiscountsAndIncreases; }
            }

            public IEnumerable<DiscountIncrease> NonCategorizedDiscountsAndIncreases
            {
                get { return nonCategorizedDiscountsAndIncreases; }
            }
        }

        private sealed class Guest
        {
            private readonly string name;
            private readonly ReadOnlyCollection<Product> products;
            private readonly ReadOnlyCollection<DiscountIncrease> nonCategorisedDiscountsAndIncreases;
            private readonly decimal subtotal;
            private readonly decimal total;

            /// <summary>
            /// Builds the guest's product rows from the already filtered items, then the guest's
            /// subtotal, total and non-categorised discount lines.
            /// </summary>
            public Guest(
                IBaseOrderGuest guest,
                ICollection<IAppliedDiscountItem> categorisedDiscountInfoProviders
                , ICollection<IAppliedDiscountItem> nonCategorisedDiscountInfoProviders
                , bool orderItemCommentInCheque
                , ICollection<IRootOrderItem> guestProducts
                , IOrderPrices orderPrices)
            {
                if (guest == null)
                {
                    throw new ArgumentNullException("guest");
                }

                name = guest.Name;
                // Products that the comparer considers interchangeable are grouped; a group of one
                // keeps its original Product, while larger groups are merged into a single summed
                // Product.
                products =
                    guestProducts
                        .Select(
                            product => new Product(product, categorisedDiscountInfoProviders, orderItemCommentInCheque, orderPrices))
                        .GroupBy(product => product, ProductGroupingEqualityComparer.Instance)
                        .Select(group => group.AtMost(1) ? group.Key : new Product(group))
                        .ToList()
                        .AsReadOnly();

                // The subtotal is the cost with children minus the categorised discounts on the
                // product and each included child. For example, a cost of 300 with 30 of
                // categorised discount gives 270; a further 27 of non-categorised discount then
                // makes the total 243.
                subtotal = guestProducts.Sum(
                    product => product.CalculateCostWithChildren(orderPrices)
                               - product
                                  .WithIncludedChildren()
                                  .Sum(
                                      orderEntry => categorisedDiscountInfoProviders.Sum(
                                          provider => provider.GetDiscountSumFor(orderEntry))));

                total = subtotal
                        - guestProducts.SelectMany(product => product.WithIncludedChildren())
                                       .Sum(
                                           orderEntry =>
                                           nonCategorisedDiscountInfoProviders.Sum(
                                               provider => provider.GetDiscountSumFor(orderEntry)));

                // The undiscounted cost of the guest's items is the base for the percent of each
                // non-categorised line.
                decimal guestTotal = guestProducts.Sum(product => product.CalculateCostWithChildren(orderPrices));

                // Every provider yields one entry here, with its sum limited to this guest's items
                // and their included children.
                nonCategorisedDiscountsAndIncreases = nonCategorisedDiscountInfoProviders.Select(
                    provider =>
                    {
                        decimal discountSum = guestProducts.SelectMany(product => product.WithIncludedChildren())
                            .Sum(
                                orderEntry =>
                                provider.GetDiscountSumFor(orderEntry));

                        return new DiscountIncrease(
                            provider.IsDiscount(),
                            Math.Abs(DiscountHelper.CalculateDiscountPercent(guestTotal, discountSum, true)),
                            Math.Abs(discountSum),
                            provider.Discount.Type.PrintableName);
                    }).OrderByDescending(di => di.IsDiscount).ToList().AsReadOnly();
            }

            public string Name
            {
                get { return name; }
            }

            public IEnumerable<Product> Products
            {
                get { return products; }
            }

            public IEnumerable<DiscountIncrease> NonCategorisedDiscountsAndIncreases
            {
                get { return nonCategorisedDiscountsAndIncreases; }
            }

            public decimal Subtotal
            {
                get { return subtotal; }
            }

            public decimal Total
            {
                get { return total; }
            }
        }

        /// <summary>
        /// Shared row data for products and modifiers. The constructor rejects a null or blank
        /// name, an amount of zero or less and a negative sum, which keeps the unit price division
        /// in the comparer well defined.
        /// </summary>
        private abstract class OrderItem
        {
            private readonly decimal amount;
            private readonly decimal sum;
            private readonly string name;
            private readonly ReadOnlyCollection<DiscountIncrease> categorisedDiscountsAndIncreases;

            protected OrderItem(
                decimal amount,
                decimal sum,
                string name,
                IEnumerable<DiscountIncrease> categorisedDiscountsAndIncreases)
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                if (name.Trim().Length == 0)
                {
                    throw new ArgumentOutOfRangeException("name", name, "name is empty");
                }

                if (categorisedDiscountsAndIncreases == null)
                {
                    throw new ArgumentNullException("categorisedDiscountsAndIncreases");
                }

                if (amount <= DecimalUtils.IntegralZero)
                {
                    throw new ArgumentOutOfRangeException("amount", amount, "amount must be greater than zero");
                }

                if (sum < DecimalUtils.IntegralZero)
                {
                    throw new ArgumentOutOfRangeException("sum", sum, "sum must be greater or equal to zero");
                }

                this.amount = amount;
                this.sum = sum;
                this.name = name;
                // Discounts are sorted before increases, the same order used for the bill-level
                // lists.
                this.categorisedDiscountsAndIncreases =
                    categorisedDiscountsAndIncreases.OrderByDescending(di => di.IsDiscount).ToList().AsReadOnly();
            }

            /// <summary>
            /// Only providers with a nonzero sum for this entry that should be detailed on the
            /// precheque are kept. A positive sum counts as a discount and a negative one as an
            /// increase, so a sum of -20 becomes an increase of 20, with the percent computed
            /// against cost.
            /// </summary>
            protected static IEnumerable<DiscountIncrease> GetCategorisedDiscountsAndIncreasesFor(
                IDishOrderEntry orderItem,
                IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders,
                decimal cost)
            {
                return
                    categorisedDiscountInfoProviders
                        .Select(
                            provider => new
                            {
                                provider,
                                discountSum = provider.GetDiscountSumFor(orderItem)
                            })
                        .Where(a => a.discountSum != DecimalUtils.IntegralZero
                                    && a.provider.Discount.ShouldBeDetailedInPrecheque())
                        .Select(
                            a => new DiscountIncrease(
                                a.discountSum > DecimalUtils.IntegralZero,
                                Math.Abs(DiscountHelper.CalculateDiscountPercent(cost, a.discountSum, true)),
                                Math.Abs(a.discountSum),
                                a.provider.Discount.Type.PrintableName));
            }

            public decimal Amount
            {
                get { return amount; }
            }

            public decimal Sum
            {
                get { return sum; }
            }

            public string Name
            {
                get { return name; }
            }

            public IEnumerable<DiscountIncrease> CategorisedDiscountsAndIncreases
            {
                get { return categorisedDiscountsAndIncreases; }
            }
        }

        private sealed class Product : OrderItem
        {
            private readonly ReadOnlyCollection<Modifier> modifiers;
            private readonly string comment;

            /// <summary>
            /// Merges grouped products: amounts and sums are added, the key's name is kept, and
            /// discount lines are combined by name; modifiers stay empty, since the comparer groups
            /// only products without modifiers.
            /// </summary>
            internal Product(IGrouping<Product, Product> group)
                : base(
                    group.Sum(p => p.Amount),
                    group.Sum(p => p.Sum),
                    group.Key.Name,
                    GetProductDiscounts(group))
            {
                modifiers = new List<Modifier>().AsReadOnly();
            }

            /// <summary>
            /// The sum is the cost including children, so modifier prices are already part of the
            /// product's price cell while modifiers are also listed underneath.
            /// </summary>
            public Product(
                IRootOrderItem product,
                ICollection<IAppliedDiscountItem> categorisedDiscountInfoProviders,
                bool orderItemCommentInCheque,
                IOrderPrices orderPrices)
                : base(
                    product.GetAmount(),
                    product.CalculateCostWithChildren(orderPrices),
                    product.GetName(),
                    GetCategorisedDiscountsAndIncreasesFor(product, categorisedDiscountInfoProviders, orderPrices))
            {
                // Only included children that are choice bindings and pass OrderItemChildrenFilter
                // become modifier rows.
                modifiers = product
                            .WithIncludedChildren()
                            .OfType<IChoiceBindingEntry>()
                            .Where(child => OrderItemChildrenFilter(child, product, orderPrices))
                            .Select(modifier => new Modifier(modifier, categorisedDiscountInfoProviders, orderPrices))
                            .ToList()
                            .AsReadOnly();

                // The comment is kept only when the section enables comments on cheques and the
                // comment is not deleted; a stored comment stops the product from being grouped
                // with others.
                if (orderItemCommentInCheque)
                {
                    IProductOrderItemComment orderItemComment = product.GetComment();
                    if (orderItemComment != null && orderItemComment.Deleted == false)
                    {
                        comment = orderItemComment.Comment;
                    }
                }
            }

            /// <summary>
            /// Zero-cost children whose dish is not printable on the precheque are hidden. The
            /// remaining modifiers are hidden when IsPayFreeModifierThatMustBeHidden reports so for
            /// the parent amount, the cost and the default amount.
            /// </summary>
            private static bool OrderItemChildrenFilter(IChildOrderEntry child, IRootOrderItem parent, IOrderPrices orderPrices)
            {
                decimal cost = orderPrices[child].Cost;
                if (!child.Dish.PrechequePrintable && cost == DecimalUtils.IntegralZero)
                {
                    return false;
                }

                var modifier = child as IChoiceBindingEntry;
                if (modifier == null)
                {
                    return true;
                }

                return !modifier.IsPayFreeModifierThatMustBeHidden(
                    parent.GetAmount(),
                    cost,
                    modifier.GetDefaultAmount(parent));
            }

            /// <summary>
            /// Items that are not dish entries, and items with zero cost, get no discount lines, so
            /// no percent is computed against a zero base.
            /// </summary>
            private static IEnumerable<DiscountIncrease> GetCategorisedDiscountsAndIncreasesFor(
                IRootOrderItem product,
                IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders,
                IOrderPrices orderPrices)
            {
                var dishOrderEntry = product as IDishOrderEntry;
                if (dishOrderEntry == null)
                {
                    return Enumerable.Empty<DiscountIncrease>();
                }

                decimal cost = orderPrices[dishOrderEntry].Cost;
                if (cost == DecimalUtils.IntegralZero)
                {
                    return Enumerable.Empty<DiscountIncrease>();
                }

                return GetCategorisedDiscountsAndIncreasesFor(
                    dishOrderEntry,
                    categorisedDiscountInfoProviders,
                    cost);
            }

            /// <summary>
            /// Lines with the same name are added together, keeping the first entry's IsDiscount
            /// and Percent. For example, two merged products each with a 15 line of the same
            /// discount give one line of 30.
            /// </summary>
            private static IEnumerable<DiscountIncrease> GetProductDiscounts(
                IEnumerable<Product> group)
            {
                return
                    group
                        .SelectMany(x => x.CategorisedDiscountsAndIncreases)
                        .GroupBy(x => x.Name)
                        .Select(
                            x =>
                            new DiscountIncrease(x.First().IsDiscount, x.First().Percent, x.Sum(y => y.Sum),
                                                 x.Key));
            }

            public IEnumerable<Modifier> Modifiers
            {
                get { return modifiers; }
            }

            public bool CommentExists
            {
                get { return !comment.IsNullOrWhiteSpace(); }
            }
        }

        /// <summary>
        /// The amount is rounded with WeightRound, and the cost comes from the price info of this
        /// child entry.
        /// </summary>
        private sealed class Modifier : OrderItem
        {
            public Modifier(
                IChildOrderEntry modifier,
                IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders,
                IOrderPrices orderPrices)
                : base(
                    modifier.Amount.WeightRound(),
                    orderPrices[modifier].Cost,
                    modifier.Dish.Name,
                    GetCategorisedDiscountsAndIncreasesFor(modifier, categorisedDiscountInfoProviders, orderPrices))
            {
            }

            /// <summary>
            /// A zero-cost modifier gets no discount lines, for the same reason as products.
            /// </summary>
            private static IEnumerable<DiscountIncrease> GetCategorisedDiscountsAndIncreasesFor(
                IChildOrderEntry modifier,
                IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders,
                IOrderPrices orderPrices)
            {
                decimal cost = orderPrices[modifier].Cost;
                if (cost == DecimalUtils.IntegralZero)
                {
                    return Enumerable.Empty<DiscountIncrease>();
                }

                return GetCategorisedDiscountsAndIncreasesFor(
                    modifier,
                    categorisedDiscountInfoProviders,
                    cost);
            }
        }

        /// <summary>
        /// Holds a discount or increase as non-negative percent and sum values, with the direction
        /// stored only in IsDiscount; the constructor rejects a null name and negative values.
        /// </summary>
        private sealed class DiscountIncrease
        {
            private readonly bool isDiscount;
            private readonly decimal percent;
            private readonly decimal sum;
            private readonly string name;
            private readonly bool printDetailed;

            public DiscountIncrease(bool isDiscount, decimal percent, decimal sum, string name, bool printDetailed = true)
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                if (percent < DecimalUtils.IntegralZero)
                {
                    throw new ArgumentOutOfRangeException("percent", percent, "percent must be nonnegative");
                }

                if (sum < DecimalUtils.IntegralZero)
                {
                    throw new ArgumentOutOfRangeException("sum", sum, "sum must be nonnegative");
                }

                this.isDiscount = isDiscount;
                this.percent = percent;
                this.sum = sum;
                this.name = name;
                this.printDetailed = printDetailed;
            }

            public bool IsDiscount
            {
                get { return isDiscount; }
            }

            public string Name
            {
                get { return name; }
            }

            public decimal Sum
            {
                get { return sum; }
            }

            public decimal Percent
            {
                get { return percent; }
            }

            /// <summary>
            /// Adds "-" for discounts and "+" for increases in front of the formatted sum.
            /// </summary>
            public string SumString
            {
                get { return GetSign() + PrintUtils.FormatPrice(Sum); }
            }

            /// <summary>
            /// Returns null when the entry should not be detailed; otherwise the name followed by
            /// the signed percent in parentheses.
            /// </summary>
            public string DescriptionStringForOrderItem
            {
                get
                {
                    if (!printDetailed)
                    {
                        return null;
                    }

                    return string.Format("{0} ({1}{2})", name, GetSign(), PrintUtils.FormatPercent(percent));
                }
            }

            /// <summary>
            /// Chooses between the short and the detailed resource pattern; only the detailed one
            /// receives the percent.
            /// </summary>
            public string DescriptionString
            {
                get
                {
                    if (!printDetailed)
                    {
                        return string.Format(
                            IsDiscount
                                ? ChequeLocalResources.BillFooterDiscountNamePatternShort
                                : ChequeLocalResources.BillFooterIncreaseNamePatternShort,
                            name);
                    }

                    return string.Format(
                        IsDiscount
                            ? ChequeLocalResources.BillFooterDiscountNamePatternDetailed
                            : ChequeLocalResources.BillFooterIncreaseNamePatternDetailed,
                        name,
                        PrintUtils.FormatPercent(percent));
                }
            }

            private string GetSign()
            {
                return IsDiscount ? "-" : "+";
            }
        }

        /// <summary>
        /// Defines which product rows may be merged into one line in the Guest constructor.
        /// </summary>
        private sealed class ProductGroupingEqualityComparer : IEqualityComparer<Product>
        {
            public static readonly IEqualityComparer<Product> Instance = new ProductGroupingEqualityComparer();

            /// <summary>
            /// Discount lines are compared by name only, so two products match on discounts when
            /// they carry the same set of discount names.
            /// </summary>
            private readonly IEqualityComparer<DiscountIncrease> discountsComparer =
                EqualityComparerByKey<DiscountIncrease>.Create(discount => discount.Name);

            private ProductGroupingEqualityComparer()
            {
            }

            public bool Equals(Product x, Product y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null)
                {
                    return y == null;
                }

                if (y == null)
                {
                    return false;
                }

                // Both amounts must be whole numbers, the names must match, and neither product
                // may have modifiers or a comment.
                bool isEqualsProduct = x.Amount.IsIntegral()
                                       && y.Amount.IsIntegral()
                                       && x.Name == y.Name
                                       && x.Modifiers.IsEmpty()
                                       && y.Modifiers.IsEmpty()
                                       && !x.CommentExists
                                       && !y.CommentExists;
                if (isEqualsProduct)
                {
                    bool isEqualsDiscounts = 
                        x.CategorisedDiscountsAndIncreases.ToHashSet(discountsComparer)
                            .SetEquals(y.CategorisedDiscountsAndIncreases);

                    // Equal unit prices are also required. For example, an amount of 1 for 50 and
                    // an amount of 2 for 100 both give 50 per unit, so they merge into an amount
                    // of 3 for 150.
                    return isEqualsDiscounts && x.Sum / x.Amount == y.Sum / y.Amount;
                }

                return false;
            }

            public int GetHashCode(Product product)
            {
                if (product == null)
                {
                    throw new ArgumentNullException("product");
                }

                // Hashes only the name, the whole-number flag and the unit price, all of which
                // match for products that Equals accepts, so equal products land in the same
                // group.
                return ((product.Name.GetHashCode() * 397 ^ product.Amount.IsIntegral().GetHashCode()) * 397)
                       ^ (product.Sum / product.Amount).GetHashCode();
            }
        }
    }
}
