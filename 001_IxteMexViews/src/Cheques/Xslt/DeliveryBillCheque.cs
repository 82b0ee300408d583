/*
 * Builds the data behind a printed delivery bill from a delivery order and an optional customer,
 * and exposes it through the interfaces an XSLT cheque template reads. Create checks its
 * arguments, and the private constructor builds two objects: one holds the delivery and customer
 * details, the other holds sums, payments, discounts, VAT and each guest's entries. The order part
 * prices the order once, applies or fetches discounts against those prices, and passes the same
 * prices and discount list to every later calculation, so all figures come from one pricing pass.
 * Closed orders treat payments processed as discounts differently from open ones. Most values are
 * captured at construction, but the footer, legal name and tax id are read from configuration on
 * each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Phone;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using Brarovo.CashServer.Services.Data.PriceList;
using ICustomer = Brarovo.CashServer.Services.Data.ICustomer;

namespace IxteMex.Views.Cheques.Xslt
{
    internal sealed class DeliveryBillCheque : XsltChequeBase, IDeliveryBill
    {
        /// <summary>
        /// Private, so instances come only through Create, which rejects a null data or order. The
        /// customer is passed on unchecked and may be null.
        /// </summary>
        private DeliveryBillCheque(IChequeSettings settings, IDeliveryOrder order, ICustomer customer)
            : base(settings)
        {
            DeliveryInfo = new DeliveryInfoImpl(order, customer);
            DeliveryOrderInfo = new DeliveryOrderInfoImpl(order);
        }

        public IDeliveryInfo DeliveryInfo { get; }
        public IDeliveryOrderInfo DeliveryOrderInfo { get; }
        /// <summary>
        /// Reads the configured footer on every get instead of storing it, so a configuration
        /// change shows up the next time the template reads it.
        /// </summary>
        public IBillFooter BillFooter { get; } = new BillFooterImpl();

        /// <summary>
        /// Wraps data in ChequeSettings for the base class and throws ArgumentNullException for a
        /// null data or order. A null customer is allowed: the customer name then falls back to the
        /// delivery's customer name, and surname and card number become empty strings.
        /// </summary>
        internal static IDeliveryBill Create(ChequeCommonData data, IDeliveryOrder order, ICustomer customer)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (order == null) throw new ArgumentNullException(nameof(order));

            return new DeliveryBillCheque(new ChequeSettings(data), order, customer);
        }

        private sealed class BillFooterImpl : IBillFooter
        {
            public string Value => Services.Config.CafeSetup.Instance.BillFooter;
        }

        /// <summary>
        /// Computes every monetary value of the bill in its constructor and only hands out the
        /// stored results afterwards, so repeated reads by the template never recalculate.
        /// </summary>
        private sealed class DeliveryOrderInfoImpl : IDeliveryOrderInfo
        {
            private readonly ITotalSumsInfo totalSumsInfo;
            private readonly IReadOnlyCollection<IDeliveryGuest> guests;
            /// <summary>
            /// Holds only the order-level discount lines, meaning non-categorized discounts.
            /// Categorized discounts are attached to individual entries instead.
            /// </summary>
            private readonly List<IDiscountInfo> discounts = new List<IDiscountInfo>();
            private readonly List<IPaymentInfo> prepays;
            private readonly List<IPaymentInfo> payments;
            private readonly List<IVatInfo> vats;

            internal DeliveryOrderInfoImpl(IBaseOrder order)
            {
                if (order == null) throw new ArgumentNullException(nameof(order));

                // These prices are reused by every later sum, discount and VAT call so that all
                // totals agree with the entry prices.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var discountData = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                var fullSum = Services.Orders.GetFullSum(order, orderPrices);
                // Subtracts only categorized discounts from the full sum. Example: a full sum of
                // 1000, a categorized discount of 100 and a non-categorized one of 50 give a
                // subtotal of 900, and the 50 appears as its own line in Discounts. Because this
                // runs before payment discounts are added, those never lower the subtotal.
                var resultSumWithoutDiscountsWithExcludedTax = fullSum - discountData
                                                                .Where(item => item.ShouldDisplayAsCategorized())
                                                                .Sum(item => item.GetDiscountSum());
                var resultSumWithoutExcludedVat = Services.Orders.GetResultSumWithoutExcludedVat(order, discountData, orderPrices);
                var resultSum = Services.Orders.GetResultSum(order, discountData, orderPrices);
                // Materialized once because it is enumerated twice below, for guests and for VAT.
                var rootOrderItems = new List<IRootOrderItem>(Services.Orders.GetIncludedItems(order));

                // An open order lists every prepay and payment item, and its change counts all
                // payment items plus the full prepay sum. Example: a result of 950 with 1000 paid
                // gives change 50, and with nothing paid the change is -950.
                if (order.Status != OrderStatus.CLOSED)
                {
                    prepays = order.GetPrepayItems()
                        .Select(x => new PaymentInfo(x))
                        .ToList<IPaymentInfo>();
                    payments = order.GetPaymentItems()
                        .Select(x => new PaymentInfo(x))
                        .ToList<IPaymentInfo>();

                    var allPaymentsSum = order.GetPaymentItems().Sum(x => x.Sum) + order.GetPrepaySum();
                    var changeSum = allPaymentsSum - resultSum;

                    // Example: a result sum of 1100 and a sum without excluded VAT of 1000 give a
                    // VAT sum of 100.
                    totalSumsInfo = new TotalSumsInfoImpl(
                        subTotal: resultSumWithoutDiscountsWithExcludedTax,
                        resultSum: resultSum,
                        changeSum: changeSum,
                        vatSum: resultSum - resultSumWithoutExcludedVat,
                        allSumsCurrencyUnitLabel: string.Format(ReportLocalResources.AllSumsInFormat,
                                                                    CurrencyHelper.GetCurrencyNameType(CurrencyHelper.Case.Genitive)).ToUpper());
                }
                else
                {
                    // On a closed order, payment and prepay items processed as discounts are left
                    // out of the payment lists, because they are turned into discount lines below.
                    prepays = order.GetPrepayItems().Where(p => !p.IsProcessedAsDiscount())
                        .Select(x => new PaymentInfo(x))
                        .ToList<IPaymentInfo>();
                    payments = order.GetPaymentItems().Where(p => !p.IsProcessedAsDiscount())
                        .Select(x => new PaymentInfo(x))
                        .ToList<IPaymentInfo>();

                    // Converts the payment items that are processed as discounts into discount
                    // items, using the same prices and already applied discounts, and passes false
                    // for shouldUpdateDiscountsInOrder.
                    var paymentDiscounts = DiscountHelper.GetPaymentDiscountsForOrder(
                        order: order,
                        paymentItemPredicate: p => p.IsProcessedAsDiscount(),
                        allAppliedDiscounts: discountData,
                        orderPrices: orderPrices,
                        shouldUpdateDiscountsInOrder: false);

                    var paymentDiscountsSum = paymentDiscounts.GetDiscountSum();

                    // Adding them to discountData means the split loop below shows them as
                    // discount lines, and the VAT calculation below receives them as well.
                    discountData.AddRange(paymentDiscounts);
                    // Lowering the VAT base by the same amount as the result keeps the VAT
                    // difference unchanged. Example: 1100 - 1000 = 100 before, and with a 200
                    // payment discount, 900 - 800 = 100 after.
                    var resultSumWithoutExcludedVatWithoutDiscounts = resultSumWithoutExcludedVat - paymentDiscountsSum;

                    // The result sum drops by the payment discounts, and the change below counts
                    // only the payments and prepayments not processed as discounts.
                    // Example: result 1000, a discount-type payment of 200 and cash of 800 give
                    // result 800 and change 800 - 800 = 0.
                    resultSum -= paymentDiscountsSum;
                    // Counts the listed payments plus only those prepays that are visible in
                    // prepayments and not processed as discounts. This filter is narrower than the
                    // one used for the Prepays list above, which does not check visibility.
                    var allPaymentsSum = payments.Sum(x => x.Sum) + order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments() && !p.IsProcessedAsDiscount()).Sum(x => x.Sum);
                    var changeSum = allPaymentsSum - resultSum;

                    totalSumsInfo = new TotalSumsInfoImpl(
                        subTotal: resultSumWithoutDiscountsWithExcludedTax,
                        resultSum: resultSum,
                        changeSum: changeSum,
                        vatSum: resultSum - resultSumWithoutExcludedVatWithoutDiscounts,
                        allSumsCurrencyUnitLabel: string.Format(ReportLocalResources.AllSumsInFormat,
                                                                    CurrencyHelper.GetCurrencyNameType(CurrencyHelper.Case.Genitive)).ToUpper());
                }

                var categorizedDiscounts = new List<IAppliedDiscountItem>();

                // Splits every discount, including payment discounts on closed orders: categorized
                // ones are kept for the per-entry lists, and the others become order-level lines
                // whose percent is taken against fullSum.
                foreach (var item in discountData)
                {
                    if (item.ShouldDisplayAsCategorized())
                    {
                        categorizedDiscounts.Add(item);
                    }
                    else
                    {
                        discounts.Add(DiscountInfo.Create(item, fullSum));
                    }
                }

                // An inner join matches each root item's GuestId to a guest's Id. Items whose
                // guest id has no match in order.Guests are dropped, and guests without items
                // produce no group. Each group expands its items with their included children into
                // entry infos.
                guests = rootOrderItems.Join(
                        order.Guests,
                        item => item.GuestId,
                        guest => guest.Id,
                        (item, guest) => new { Item = item, Guest = guest })
                    .GroupBy(baseOrderItem => baseOrderItem.Guest, x => x.Item)
                    .Select(itemsByGuest => new DeliveryGuest(
                        guest: itemsByGuest.Key,
                        entries: itemsByGuest.SelectMany(baseOrderItem => DeliveryOrderEntryInfo.WrapOrderItemWithModifiers(
                            baseOrderItem,
                            categorizedDiscounts,
                            orderPrices))))
                    .ToList<IDeliveryGuest>();

                // Covers root items and their children whose tax is not included, grouped by fixed
                // VAT rate with null counted as 0. Rates of zero or below are dropped. Example:
                // two entries at 10% with excluded tax of 5 and 7 give one line, (10, 12).
                vats = rootOrderItems.WithIncludedChildren().Where(orderEntry => !orderEntry.IsTaxIncluded(order))
                    .GroupBy(orderEntry => orderEntry.FixedVat.GetValueOrDefault())
                    .Where(e => e.Key > decimal.Zero)
                    .Select(e => new VatInfo(e.Key, e.Sum(orderEntry => Services.Orders.GetExcludedTaxSumForOrderEntry(
                        orderEntry,
                        order,
                        discountData,
                        orderPrices))))
                    .Cast<IVatInfo>()
                    .ToList();
            }

            public ITotalSumsInfo TotalSumsInfo => totalSumsInfo;
            public IEnumerable<IDeliveryGuest> EntriesByGuests => guests;
            public IEnumerable<IDiscountInfo> Discounts => discounts;
            /// <summary>
            /// Payments and Vats return read-only wrappers, while the other collections are
            /// returned as stored.
            /// </summary>
            public IEnumerable<IPaymentInfo> Payments => payments.AsReadOnly();
            public IEnumerable<IVatInfo> Vats => vats.AsReadOnly();
            public IEnumerable<IPaymentInfo> Prepays => prepays;

            /// <summary>
            /// One VAT breakdown line: a rate and the excluded tax summed over the entries with
            /// that rate.
            /// </summary>
            private sealed class VatInfo : IVatInfo
            {
                private readonly decimal percent;
                private readonly decimal sum;

                internal VatInfo(decimal percent, decimal sum)
                {
                    this.percent = percent;
                    this.sum = sum;
                }

                public decimal VatPercent => percent;
                public decimal VatSum => sum;
            }

            /// <summary>
            /// Carries the totals computed by the constructor and does no calculation of its own.
            /// </summary>
            private sealed class TotalSumsInfoImpl : ITotalSumsInfo
            {
                private readonly decimal subTotal;
                private readonly decimal resultSum;
                private readonly decimal changeSum;
                private readonly decimal vatSum;
                private readonly string allSumsCurrencyUnitLabel;

                internal TotalSumsInfoImpl(decimal subTotal, decimal resultSum, decimal changeSum, decimal vatSum,
                                           string allSumsCurrencyUnitLabel)
                {
                    this.subTotal = subTotal;
                    this.resultSum = resultSum;
                    this.changeSum = changeSum;
                    this.vatSum = vatSum;
                    this.allSumsCurrencyUnitLabel = allSumsCurrencyUnitLabel;
                }

                public decimal SubTotal => subTotal;
                public decimal ResultSum => resultSum;
                public decimal ChangeSum => changeSum;
                public decimal VatSum => vatSum;
                public string AllSumsCurrencyUnitLabel => allSumsCurrencyUnitLabel;
            }

            /// <summary>
            /// Reads name, sum, cash and card flags and counteragent details from the payment item
            /// once, at construction.
            /// </summary>
            private sealed class PaymentInfo : IPaymentInfo
            {
                private readonly string name;
                private readonly decimal sum;
                private readonly bool isCash;
                private readonly bool isCard;
                private readonly string counteragentName;
                private readonly string counteragentCardNumber;

                internal PaymentInfo(IPaymentItem paymentItem)
                {
                    name = paymentItem.Type.Name;
                    sum = paymentItem.Sum;
                    isCash = paymentItem.Type.IsCash();
                    isCard = paymentItem.Type.IsCard();
                    counteragentName = paymentItem.GetCounteragentName();
                    counteragentCardNumber = paymentItem.GetCounteragentCardNumber();
                }

                public string Name => name;
                public decimal Sum => sum;
                public bool IsCash => isCash;
                public bool IsCard => isCard;
                public string CounteragentName => counteragentName;
                public string CounteragentCardNumber => counteragentCardNumber;
            }

            /// <summary>
            /// The guest sum adds up the Sum of every entry, modifiers included, and each entry's
            /// Sum is its cost from the shared prices. Example: a dish of 300 with a modifier of 50
            /// gives 350.
            /// </summary>
            private sealed class DeliveryGuest : IDeliveryGuest
            {
                private readonly string name;
                private readonly decimal sum;
                private readonly IReadOnlyCollection<IDeliveryOrderEntryInfo> deliveryItems;

                internal DeliveryGuest(IBaseOrderGuest guest, IEnumerable<IDeliveryOrderEntryInfo> entries)
                {
                    name = guest.Name;
                    // Materializes the lazy sequence from WrapOrderItemWithModifiers, so the
                    // entries are built once and both Sum and DeliveryItems see the same objects.
                    deliveryItems = entries.ToList();
                    sum = deliveryItems.Sum(i => i.Sum);
                }

                public string Name => name;
                public decimal Sum => sum;
                public IEnumerable<IDeliveryOrderEntryInfo> DeliveryItems => deliveryItems;
            }

            /// <summary>
            /// The constructor is private, so only the two nested subclasses can derive from this
            /// class, and they differ only in IsModifier.
            /// </summary>
            private abstract class DeliveryOrderEntryInfo : IDeliveryOrderEntryInfo
            {
                private readonly string name;
                private readonly decimal amount;
                private readonly decimal price;
                private readonly decimal sum;
                private readonly string measuringUnitName;
                private readonly bool isPrechequePrintable;
                private readonly IEnumerable<IDiscountInfo> discounts;

                public abstract bool IsModifier { get; }

                /// <summary>
                /// Produces the root item followed by its included children. Entries that are
                /// IChoiceBindingEntry become modifier infos and all others become item infos. The
                /// result is lazy and is built when the caller enumerates it.
                /// </summary>
                internal static IEnumerable<IDeliveryOrderEntryInfo> WrapOrderItemWithModifiers(
                        IRootOrderItem orderItem, IEnumerable<IAppliedDiscountItem> categorizedDiscounts,
                        IOrderPrices orderPrices)
                {
                    return orderItem.WithIncludedChildren()
                        .Select(orderEntry =>
                                (IDeliveryOrderEntryInfo)(orderEntry is IChoiceBindingEntry
                                    ? (DeliveryOrderEntryInfo)new DeliveryOrderModifierInfo(orderEntry, categorizedDiscounts, orderPrices)
                                    : new DeliveryOrderItemInfo(orderEntry, categorizedDiscounts, orderPrices)));
                }

                private DeliveryOrderEntryInfo(IDishOrderEntry orderEntry,
                                               IEnumerable<IAppliedDiscountItem> categorizedDiscounts,
                                               IOrderPrices orderPrices)
                {
                    var product = orderEntry.Dish;

                    name = product.Name;
                    amount = orderEntry.Amount;
                    // Price and cost come from the shared order prices rather than from the dish,
                    // so entry lines match the order totals.
                    price = orderPrices[orderEntry].Price;
                    sum = orderPrices[orderEntry].Cost;
                    measuringUnitName = product.MeasuringUnit.Name;
                    isPrechequePrintable = product.PrechequePrintable;
                    // Keeps only the categorized discounts that give this entry a nonzero amount,
                    // with the percent taken against the entry's cost. ToList evaluates the filter
                    // once, at construction.
                    discounts = categorizedDiscounts
                        .Where(x => x.GetDiscountSumFor(orderEntry) != decimal.Zero)
                        .Select(x => DiscountInfo.Create(x, orderEntry, sum))
                        .ToList()
                        .AsReadOnly();
                }

                public bool IsPrechequePrintable => isPrechequePrintable;
                public string Name => name;
                public decimal Amount => amount;
                public decimal Price => price;
                public decimal Sum => sum;
                public string MeasuringUnitName => measuringUnitName;
                public IEnumerable<IDiscountInfo> Discounts => discounts;

                private sealed class DeliveryOrderItemInfo : DeliveryOrderEntryInfo
                {
                    public DeliveryOrderItemInfo(IDishOrderEntry orderEntry,
                        IEnumerable<IAppliedDiscountItem> categorizedDiscounts, IOrderPrices orderPrices)
                        : base(orderEntry, categorizedDiscounts, orderPrices) { }

                    public override bool IsModifier => false;
                }

                private sealed class DeliveryOrderModifierInfo : DeliveryOrderEntryInfo
                {
                    public DeliveryOrderModifierInfo(IDishOrderEntry orderEntry,
                        IEnumerable<IAppliedDiscountItem> categorizedDiscounts, IOrderPrices orderPrices)
                        : base(orderEntry, categorizedDiscounts, orderPrices) { }

                    public override bool IsModifier => true;
                }
            }

            private sealed class DiscountInfo : IDiscountInfo
            {
                private readonly string name;
                private readonly decimal percent;
                private readonly decimal sum;
                private readonly string cardNumber;

                private DiscountInfo(string name, decimal percent, decimal sum, string cardNumber)
                {
                    this.name = name;
                    this.percent = percent;
                    this.sum = sum;
                    this.cardNumber = cardNumber;
                }

                /// <summary>
                /// Percent and sum are negated, so discounts are stored as negative values. The
                /// percent is taken against the given sum, which is fullSum at the only call, and
                /// is not rounded.
                /// </summary>
                internal static IDiscountInfo Create(IAppliedDiscountItem appliedDiscountItem, decimal orderResultSum)
                {
                    return new DiscountInfo(
                        name: appliedDiscountItem.Discount.Type.PrintableName,
                        percent: -DiscountHelper.CalculateDiscountPercent(orderResultSum,
                            appliedDiscountItem.GetDiscountSum(), true),
                        sum: -appliedDiscountItem.GetDiscountSum(),
                        cardNumber: GetDiscountCardNumberOrDefault(appliedDiscountItem));
                }

                /// <summary>
                /// Unlike the order-level variant, this rounds the percent with Math.Round to a
                /// whole number using banker's rounding: 12.5 becomes 12 and 13.5 becomes 14.
                /// </summary>
                internal static IDiscountInfo Create(IAppliedDiscountItem appliedDiscountItem,
                                                     IDishOrderEntry orderEntry, decimal cost)
                {
                    return new DiscountInfo(
                        name: appliedDiscountItem.Discount.Type.PrintableName,
                        percent: -Math.Round(DiscountHelper.CalculateDiscountPercent(cost,
                            appliedDiscountItem.GetDiscountSumFor(orderEntry), true)),
                        sum: -appliedDiscountItem.GetDiscountSumFor(orderEntry),
                        cardNumber: GetDiscountCardNumberOrDefault(appliedDiscountItem));
                }

                /// <summary>
                /// Returns the masked card number only when the discount is an ICardDiscountItem;
                /// any other discount gives null.
                /// </summary>
                private static string GetDiscountCardNumberOrDefault(IAppliedDiscountItem appliedDiscountItem)
                {
                    var cardDiscountItem = appliedDiscountItem.Discount as ICardDiscountItem;
                    return cardDiscountItem?.Card.GetMaskedCardNumber();
                }

                public string Name => name;
                public decimal Percent => percent;
                public decimal Sum => sum;
                public string CardNumber => cardNumber;
            }
        }

        /// <summary>
        /// Captures delivery, customer, staff and time details once at construction. Fields derived
        /// from optional objects fall back to empty strings.
        /// </summary>
        private sealed class DeliveryInfoImpl : IDeliveryInfo
        {
            private readonly int deliveryNumber;
            private readonly string customerNameAndPatronymic;
            private readonly string customerSurname;
            private readonly string phoneNumber;
            private readonly string address;
            private readonly string region;
            private readonly string adressComment;
            private readonly string comments;
            private readonly string discountCardNumber;
            private readonly string manager;
            private readonly string courier;
            private readonly string deliveryOperator;
            private readonly DateTime deliveryReceiveTime;
            private readonly DateTime deliveryBillPrintTime;
            private readonly DateTime deliverTime;
            private readonly bool isPayed;
            private readonly bool isSelfService;
            private readonly bool splitBetweenPersons;
            private readonly int personsCount;
            private readonly int repeatDeliveryBillNumber;
            private readonly bool isPrintedBillActual;

            internal DeliveryInfoImpl(IDeliveryOrder order, ICustomer customer)
            {
                deliveryNumber = order.Number;
                // Falls back from the customer's name to the name stored on the delivery, then to
                // an empty string.
                customerNameAndPatronymic = customer?.Name ?? order.Delivery.CustomerName ?? string.Empty;
                customerSurname = customer?.Surname ?? string.Empty;
                phoneNumber = PhoneUtils.ConvertToInternationalFormat(order.Delivery.Phone);
                address = (order.Delivery.Address != null) ? order.Delivery.Address.StringView() : string.Empty;
                // Empty when there is no address or the address has no region.
                region = (order.Delivery.Address?.Region != null) ? order.Delivery.Address.Region.Name : string.Empty;
                adressComment = (order.Delivery.Address != null) ? order.Delivery.Address.AdditionalInfo : string.Empty;
                // Unlike the neighbouring fields, the comment is taken as is, without an
                // empty-string fallback.
                comments = order.Delivery.Comment;
                discountCardNumber = customer?.CardNumber ?? string.Empty;
                // The manager is the user of the current session at print time, not a value stored
                // on the order.
                manager = GetManager();
                courier = (order.Delivery.Courier != null) ? order.Delivery.Courier.Name : string.Empty;
                deliveryOperator = (order.Delivery.DeliveryOperator != null) ? order.Delivery.DeliveryOperator.Name : string.Empty;
                deliveryReceiveTime = order.Delivery.CreateTime;
                // Local time at the moment the bill object is built.
                deliveryBillPrintTime = DateTime.Now;
                deliverTime = order.Delivery.DeliverTime;
                // True only for Closed, ClosedPrinted and NotDelivered.
                isPayed = order.Delivery.Status.In(DeliveryStatus.Closed, DeliveryStatus.ClosedPrinted,
                    DeliveryStatus.NotDelivered);
                isSelfService = order.IsSelfService();
                splitBetweenPersons = order.Delivery.SplitBetweenPersons;
                // Taken from the initial guest amount, not from the number of guests in the order.
                personsCount = order.InitialGuestsAmount;
                repeatDeliveryBillNumber = order.Delivery.RepeatDeliveryBillNumber;
                isPrintedBillActual = order.Delivery.IsPrintedBillActual;
            }

            /// <summary>
            /// Returns an empty string when no session is active.
            /// </summary>
            private static string GetManager()
            {
                var activeSession = Services.CurrentUser.ActiveSession;
                if (activeSession == null)
                {
                    return string.Empty;
                }
                return activeSession.User.Name;
            }

            public int DeliveryNumber => deliveryNumber;
            /// <summary>
            /// Legal name and tax id are read from configuration on every access, not captured at
            /// construction.
            /// </summary>
            public string RestourantLegalName => Services.Config.CorporatedProps.LegalName;
            public string TaxId => Services.Config.CorporatedProps.TaxId;
            public string CustomerNameAndPatronymic => customerNameAndPatronymic;
            public string CustomerSurname => customerSurname;
            public string PhoneNumber => phoneNumber;
            public string Address => address;
            public string Region => region;
            public string AdressComment => adressComment;
            public string Comments => comments;
            public string DiscountCardNumber => discountCardNumber;
            public string Manager => manager;
            public string Courier => courier;
            public string DeliveryOperator => deliveryOperator;
            public DateTime DeliveryReceiveTime => deliveryReceiveTime;
            public DateTime DeliveryBillPrintTime => deliveryBillPrintTime;
            public DateTime DeliverTime => deliverTime;
            public bool IsPayed => isPayed;
            public bool IsSelfService => isSelfService;
            public bool SplitBetweenPersons => splitBetweenPersons;
            public int PersonsCount => personsCount;
            public int RepeatDeliveryBillNumber => repeatDeliveryBillNumber;
            public bool IsPrintedBillActual => isPrintedBillActual;
        }
    }
}
