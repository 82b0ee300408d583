/*
 * Builds the read-only model of an order that cheque print templates read, either from a live
 * order or from a front-agent cheque task. The live-order constructor computes prices, applied
 * discounts and taxes once, then passes those three results down to guests, order entries and
 * modifiers, so every level prints from the same calculation. A shared ConvertContext records each
 * built model against its source object. Discount filtering later uses it to find entry models, so
 * guests and their entries must be built before discounts are filtered. Discount sums whose
 * entries have no model are left out, logged, and reported to the user in a single warning. Close
 * info defers payment transactions and payments-as-discount behind Lazy values until a template
 * first reads them.
 */
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using System;
using System.Collections.Generic;
using System.Linq;
using PrintTemplatesCore = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using ServicesData = Brarovo.CashServer.Services.Data;
using IOrderCloseInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderCloseInfo;
using IOrderCombo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderCombo;
using IReserve = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve;
using IUser = IxteMex.PrintTemplates.RmsEntityWrappers.IUser;
using ITable = IxteMex.PrintTemplates.RmsEntityWrappers.ITable;
using IAdditionalCurrency = IxteMex.PrintTemplates.RmsEntityWrappers.IAdditionalCurrency;
using IOrderPaymentTransaction = Brarovo.CashServer.Services.Data.IOrderPaymentTransaction;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using ICreditPaymentItem = Brarovo.CashServer.Services.Data.ICreditPaymentItem;
using IWriteoffPaymentItem = Brarovo.CashServer.Services.Data.IWriteoffPaymentItem;
using IRateScheduleEntry = Brarovo.CashServer.Services.Data.Orders.IRateScheduleEntry;
using IAuthData = IxteMex.PrintTemplates.RmsEntityWrappers.IAuthData;
using ICookingPlaceType = IxteMex.PrintTemplates.RmsEntityWrappers.ICookingPlaceType;
using ICustomer = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICustomer;
using IDelivery = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery;
using IDiscountItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDiscountItem;
using IDonationType = IxteMex.PrintTemplates.RmsEntityWrappers.IDonationType;
using IOrderType = IxteMex.PrintTemplates.RmsEntityWrappers.IOrderType;
using IPaymentType = IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentType;
using IProduct = IxteMex.PrintTemplates.RmsEntityWrappers.IProduct;
using IProductCategory = IxteMex.PrintTemplates.RmsEntityWrappers.IProductCategory;
using IProductGroup = IxteMex.PrintTemplates.RmsEntityWrappers.IProductGroup;
using IRestaurantSection = IxteMex.PrintTemplates.RmsEntityWrappers.IRestaurantSection;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <summary>
    /// Cheque model of one order, exposed through get-only properties. Each property is assigned by
    /// one of the two constructors. A property the chosen constructor does not assign keeps its
    /// default: null, zero or Guid.Empty.
    /// </summary>
    internal sealed class Order : IOrder
    {
        /// <summary>
        /// One static logger for every instance. It records skipped discount entries and warnings
        /// that could not be shown.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(Order));

        /// <summary>
        /// Read anew on each access instead of cached, so every use goes through
        /// ServiceFactory.Instance at that moment.
        /// </summary>
        private static IServiceFactory Services => ServiceFactory.Instance;
        /// <summary>
        /// Resolved from the container on each access. Its only use is inside the lazy
        /// payment-transaction loader, so resolution happens when a template first reads
        /// PaymentTransactions.
        /// </summary>
        private static ILocalTransactionManagerBase LocalTransactionManager => DiHelper.Container.Resolve<ILocalTransactionManagerBase>();

        /// <summary>
        /// Maps each per-entry sum of one applied discount to the cheque model of that entry,
        /// looked up in the context. An entry with no registered model is skipped: its sum goes to
        /// missingSums and a warning is logged. For example, sums {A: 5, B: 3} where only A has a
        /// model give {modelA: 5} and missingSums [3]. Entry models must already be registered; if
        /// they are not, every sum is reported as missing.
        /// </summary>
        internal static IDictionary<IOrderEntry, decimal> FilterMissingDiscountEntries(IAppliedDiscountItem discount,
                                                                                       ConvertContext context,
                                                                                       IBaseOrder order,
                                                                                       out IReadOnlyCollection<decimal> missingSums)
        {
            // Keyed by entry model, not by source entry, so DiscountItem can attach each sum
            // directly to the printed entry.
            var result = new Dictionary<IOrderEntry, decimal>();
            var missing = new List<decimal>();
            foreach (var entryDiscount in discount.GetNonZeroDiscountSumsByOrderEntry())
            {
                // A null result counts as "this entry has no model in the cheque", not as an
                // error.
                var converted = context.TryGetConverted<IOrderEntry>(entryDiscount.Key);
                if (converted == null)
                {
                    // The sum is returned instead of shown here, so the caller can gather sums
                    // from all discounts into one user warning.
                    missing.Add(entryDiscount.Value);
                    Log.Warn(
                        $"Discount references an order entry missing from the cheque model and was skipped. order=#{order.Number} ({order.Id}), discountTypeId={discount.Discount.Type.Id}, entryId={entryDiscount.Key}, sum={entryDiscount.Value}");
                    // Skipping this entry keeps the other entries of the same discount printable.
                    continue;
                }

                // Indexer assignment, not Add. If two source keys resolve to the same model, the
                // later sum replaces the earlier one instead of throwing.
                result[converted] = entryDiscount.Value;
            }

            // Always assigned, and empty rather than null when nothing was skipped, so callers can
            // AddRange it without checks.
            missingSums = missing;
            return result;
        }

        /// <summary>
        /// Shows one user warning for the order that lists every missing discount sum, and shows
        /// nothing for null or empty input. The resource string gets two format arguments: the
        /// order number and the sums joined with ", ". For example, [3, 1.5] becomes "3, 1.5".
        /// </summary>
        internal static void NotifyStaleDiscounts(IBaseOrder order, IReadOnlyCollection<decimal> sums)
        {
            // Returning early lets callers pass their collected list without checking whether
            // anything was skipped.
            if (sums == null || sums.Count == 0)
                return;

            // The call is wrapped so that a failure of the interaction service cannot stop the
            // cheque model from being built.
            try
            {
                Services.UserInteraction.SendWarningMessage(
                    string.Format(IxteMex.Localization.Resources.ReportLocalResources.DiscountForMissingOrderEntryWarning,
                                  order.Number,
                                  string.Join(", ", sums))
                );
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so construction continues with the
                // filtered discounts.
                Log.Warn($"Failed to show stale discount warning for order #{order.Number} ({order.Id}).", ex);
            }
        }

        /// <summary>
        /// Builds the model from a live order. The steps run in this order: register, compute
        /// prices, discounts and taxes, copy scalar fields, build guests (which registers every
        /// entry model), then filter and convert discounts against those models. Throws
        /// ArgumentNullException when order or context is null.
        /// </summary>
        internal Order(IBaseOrder order, ConvertContext context)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Registered before any nested conversion runs, so the context already maps the source
            // order to this model while close info, reserve, delivery and guests are converted.
            context.Register(order, this);

            // Prices come first because discount application takes them as input, and taxes take
            // both.
            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
            // ToList materialises the discounts once. The same list is shared by every Guest and
            // OrderEntry and by the filtering loop, so the discount service is not enumerated
            // again.
            var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
            // Needs both the prices and the applied discounts, so it must stay after the two lines
            // above.
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts);

            OrderId = order.Id;
            Number = order.Number;
            TabName = order.TabName;
            OriginName = order.OriginName;
            OpenTime = order.OpenTime;
            Type = context.WrapContext.NullSafeWrapOrGetWrapped(order.OrderType);
            // Only the order's first table is printed. It is wrapped together with the order's
            // restaurant section.
            Table = context.WrapContext.WrapOrGetWrapped(order.Tables.First, order.RestaurantSection);
            Waiter = context.WrapContext.NullSafeWrapOrGetWrapped(order.Waiter);
            InitialGuestsCount = order.InitialGuestsAmount;
            PriceCategory = context.WrapContext.NullSafeWrapOrGetWrapped(order.GetCustomPriceCategory());
            DefaultPriceCategory = context.WrapContext.NullSafeWrapOrGetWrapped(order.DefaultPriceCategory);
            // OrderCloseInfo throws ArgumentException when CloseInfo is null, so this check is
            // what lets open orders build with a null CloseInfo. It shares the taxes computed
            // above.
            CloseInfo = order.CloseInfo == null ? null : new OrderCloseInfo(order, context, orderTaxes);
            Reserve = context.NullSafeConvertOrGetConverted(Services.FrontEntities.TryGet<IReserveEntity>(order.ReserveId));
            // Only delivery orders get a delivery model; every other order type gets null.
            Delivery = order is IDeliveryOrder deliveryOrder ? context.NullSafeConvertOrGetConverted(deliveryOrder) : null;
            // The condition matches the check in ClientBindingImpl, which throws
            // InvalidOperationException for non-table-service orders. Both must change together.
            ClientBinding = order is ICommonOrder commonOrder && commonOrder.IsTableServiceOrder() ? new ClientBindingImpl(commonOrder) : null;
            // Guests print in OrderRank order. Building them constructs every order entry, and
            // each entry registers itself in the context. The discount filtering below depends on
            // this registration.
            Guests = order.Guests
                .OrderBy(guest => guest.OrderRank)
                .Select(guest => new Guest(guest, order, orderPrices, appliedDiscounts, orderTaxes, context))
                .ToList();
            // PaymentItem.Create picks the credit, write-off or plain model from the runtime type
            // of each payment. Prepayments and donations use the same factory.
            Payments = order.GetPaymentItems().Select(payment => PaymentItem.Create(payment, context.WrapContext)).ToList();
            PrePayments = order.GetPrepayItems().Select(payment => PaymentItem.Create(payment, context.WrapContext)).ToList();
            Donations = order.Donations.Select(payment => PaymentItem.Create(payment, context.WrapContext)).ToList();

            // One tuple per applied discount, with capacity preset to the discount count. A
            // discount whose entries are all missing still yields a DiscountItem, with an empty
            // sum map.
            var filteredDiscounts = new List<(IAppliedDiscountItem Discount, IDictionary<IOrderEntry, decimal> EntrySums)>(appliedDiscounts.Count);
            var missingDiscountSums = new List<decimal>();
            // Must run after Guests has been built. Before that, no entry model is registered, so
            // every sum would be reported as missing.
            foreach (var discount in appliedDiscounts)
            {
                var filtered = FilterMissingDiscountEntries(discount, context, order, out var missing);
                missingDiscountSums.AddRange(missing);
                filteredDiscounts.Add((discount, filtered));
            }

            // One warning for the whole order, however many discounts had missing entries.
            NotifyStaleDiscounts(order, missingDiscountSums);

            // Each DiscountItem receives only the entry sums that resolved to printed entries.
            DiscountItems = filteredDiscounts.Select(x => new DiscountItem(x.Discount, context, x.EntrySums)).ToList();
            // Each included item contributes its print time, or DateTime.MinValue when it has
            // none. The result is the maximum of these together with OpenTime, which is passed
            // through ContinueWith. For example, print times none, 12:05 and 12:10 with an open
            // time of 12:00 give 12:10. An order with no included items gives 12:00.
            LastModifiedTime = Services.Orders.GetIncludedItems(order)
                .Select(item => item.PrintTime.GetValueOrDefault())
                .ContinueWith(order.OpenTime)
                .Max();
            // Not materialised with ToList, so each enumeration of Customers creates new Customer
            // wrappers.
            Customers = Services.CommonEntities.GetCustomersByIds(order.CustomerIds, false).Select(x => new Customer(x, null));
            ExternalNumber = order.ExternalNumber;
            ExternalData = order.GetPublicExternalData();
            // The keys are wrapped currencies. ToDictionary throws if two source keys wrap to
            // equal objects.
            FixedCurrencyRates = order.FixedCurrencyRates
                .Select(kvp => new KeyValuePair<IAdditionalCurrency, decimal>(context.WrapContext.WrapOrGetWrapped(kvp.Key), kvp.Value))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // Fiscal numbers are exposed only when there are some and the order is neither DELETED
            // nor STORNING. Otherwise the property stays null, not empty, so templates must allow
            // for null.
            var fiscalChequeNumbers = order.FiscalChequeNumbers;
            if (fiscalChequeNumbers != null && fiscalChequeNumbers.Count > 0 && order.Status != OrderStatus.DELETED && order.Status != OrderStatus.STORNING)
                FiscalChequeNumbers = order.FiscalChequeNumbers.Select(x => x.ToString()).ToList();
        }

        /// <summary>
        /// Builds a minimal model for a standalone cheque task. The number and times come from the
        /// task, the table is the default one, there is a single empty guest, and close info comes
        /// from the cashier. OrderId, OriginName, Type, Waiter, both price categories, Reserve,
        /// Delivery, ClientBinding, ExternalNumber and FiscalChequeNumbers keep their defaults.
        /// Nothing is registered in the context.
        /// </summary>
        internal Order(ServicesData.FrontAgentMessages.ChequeTask chequeTask, ICashChequeInfo chequeInfo, ConvertContext context)
        {
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            Number = chequeTask.OrderNum;
            TabName = null;
            // There is no separate modification history, so the open time and the last-modified
            // time are both the operation time.
            OpenTime = LastModifiedTime = chequeTask.OperationTime;
            var defaultTable = Services.Orders.GetDefaultTable();
            // The default table has no order section to pair with, so it is wrapped with its own
            // section.
            Table = context.WrapContext.WrapOrGetWrapped(defaultTable, defaultTable.GetSection());
            InitialGuestsCount = 1;
            // Always non-null in this path, with zero change and no transactions or payment
            // discounts.
            CloseInfo = new OrderCloseInfo(chequeInfo.Cashier, chequeTask.OperationTime);
            // A single guest with an empty name, rank 0, no items and GuestId Guid.Empty.
            Guests = new Guest().AsSequence();
            // Every collection is empty but non-null, so templates can iterate them directly.
            // FiscalChequeNumbers is the exception and stays null.
            Payments = Array.Empty<PrintTemplatesCore.IPaymentItem>();
            PrePayments = Array.Empty<PrintTemplatesCore.IPaymentItem>();
            Donations = Array.Empty<PrintTemplatesCore.IPaymentItem>();
            DiscountItems = Array.Empty<IDiscountItem>();
            FixedCurrencyRates = new Dictionary<IAdditionalCurrency, decimal>();
            Customers = Array.Empty<ICustomer>();
            ExternalData = new Dictionary<string, string>();
        }

        public Guid OrderId { get; }
        public int Number { get; }
        public string TabName { get; }
        public string OriginName { get; }
        public DateTime OpenTime { get; }
        public IOrderType Type { get; }
        public ITable Table { get; }
        public IUser Waiter { get; }
        public int InitialGuestsCount { get; }
        public IPriceCategory PriceCategory { get; }
        public IPriceCategory DefaultPriceCategory { get; }
        public IOrderCloseInfo CloseInfo { get; }
        public IReserve Reserve { get; }
        public IDelivery Delivery { get; }
        public IClientBinding ClientBinding { get; }
        public IEnumerable<IGuest> Guests { get; }
        public IEnumerable<PrintTemplatesCore.IPaymentItem> Payments { get; }
        public IEnumerable<PrintTemplatesCore.IPaymentItem> PrePayments { get; }
        public IEnumerable<PrintTemplatesCore.IPaymentItem> Donations { get; }
        public IEnumerable<IDiscountItem> DiscountItems { get; }
        public IEnumerable<string> FiscalChequeNumbers { get; }
        public IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates { get; }
        public DateTime LastModifiedTime { get; }
        public string ExternalNumber { get; }
        public IDictionary<string, string> ExternalData { get; }
        public IEnumerable<ICustomer> Customers { get; }

        /// <summary>
        /// Close details of an order. The order-based constructor reads the cashier, time and
        /// change at once. It defers payment transactions and payments-as-discount to the first
        /// read of their properties. With Lazy's default thread-safety mode each is computed at
        /// most once, and later reads return the same result.
        /// </summary>
        private sealed class OrderCloseInfo : IOrderCloseInfo
        {
            /// <summary>
            /// Wrapped transactions, built on first read of PaymentTransactions.
            /// </summary>
            private readonly Lazy<IEnumerable<PrintTemplatesCore.IOrderPaymentTransaction>> _paymentTransactions;
            /// <summary>
            /// Discount items derived from payments processed as discount, built on first read of
            /// DiscountsForPaymentsAsDiscount.
            /// </summary>
            private readonly Lazy<IEnumerable<PrintTemplatesCore.IDiscountItem>> _discountsForPaymentsAsDiscount;
            /// <summary>
            /// Change from the order's close info, or 0 for cheque tasks.
            /// </summary>
            private readonly decimal _change;

            /// <summary>
            /// Requires a closed order. Throws ArgumentNullException for null arguments and
            /// ArgumentException when order.CloseInfo is null.
            /// </summary>
            internal OrderCloseInfo(IBaseOrder order, ConvertContext context, IOrderTaxes orderTaxes)
            {
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (context == null)
                    throw new ArgumentNullException(nameof(context));
                if (orderTaxes == null)
                    throw new ArgumentNullException(nameof(orderTaxes));

                var closeInfo = order.CloseInfo;
                if (closeInfo == null)
                    throw new ArgumentException($@"Order not closed", nameof(order));

                Cashier = context.WrapContext.WrapOrGetWrapped(closeInfo.Cashier);
                Time = closeInfo.CloseTime;
                _change = closeInfo.ChangeSum;
                // Prices are fetched again here rather than passed in. The lazy discount
                // computation below captures them.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                // An inner Lazy holds the raw transactions. The transaction manager is resolved
                // and queried only when the outer Lazy first evaluates.
                var orderPaymentTransactions = new Lazy<List<IOrderPaymentTransaction>>(() => LocalTransactionManager.GetPaymentTransactions(order.Id));
                // ToList fixes the wrapped list on first evaluation, so repeated reads return the
                // same OrderPaymentTransaction objects.
                _paymentTransactions = new Lazy<IEnumerable<PrintTemplatesCore.IOrderPaymentTransaction>>(() => orderPaymentTransactions.Value
                    .Select(t => new OrderPaymentTransaction(t, context.WrapContext))
                    .ToList());
                // Turns payments that are processed as discount into discount items and filters
                // out sums for entries with no model. Deferral matters here: this object is
                // created in the Order constructor before Guests is built, so entry models
                // registered by those guests exist only after construction. A template reading the
                // property afterwards finds them.
                _discountsForPaymentsAsDiscount = new Lazy<IEnumerable<PrintTemplatesCore.IDiscountItem>>(() =>
                {
                    var result = new List<PrintTemplatesCore.IDiscountItem>();
                    var zeroDiscounts = new List<decimal>();
                    // The predicate selects only payments processed as discount. The applied
                    // discounts are fetched again with round discounts removed.
                    foreach (var discount in order.GetDiscountsForPaymentsAsDiscount(
                        p => p.IsProcessedAsDiscount(),
                        Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).Where(discount => !discount.IsRoundDiscount()).ToList(),
                        orderPrices,
                        orderTaxes,
                        false))
                    {
                        // The same filtering as the Order constructor uses, so skipped entries
                        // here are logged the same way.
                        var filtered = FilterMissingDiscountEntries(discount, context, order, out var missing);
                        zeroDiscounts.AddRange(missing);
                        result.Add(new DiscountItem(discount, context, filtered));
                    }

                    // A separate warning from the constructor's one. Because of the Lazy it is
                    // shown at most once, on first evaluation.
                    NotifyStaleDiscounts(order, zeroDiscounts);

                    return result;
                });
            }

            /// <summary>
            /// Close info for cheque tasks: cashier and time as given, zero change, and empty lazy
            /// collections.
            /// </summary>
            internal OrderCloseInfo(IUser cashier, DateTime operationTime)
            {
                Cashier = cashier;
                Time = operationTime;
                _change = 0;
                // Enumerable.Empty is passed as the factory, so reading the property yields an
                // empty sequence, never null.
                _paymentTransactions = new Lazy<IEnumerable<PrintTemplatesCore.IOrderPaymentTransaction>>(Enumerable.Empty<PrintTemplatesCore.IOrderPaymentTransaction>);
                _discountsForPaymentsAsDiscount = new Lazy<IEnumerable<PrintTemplatesCore.IDiscountItem>>(Enumerable.Empty<PrintTemplatesCore.IDiscountItem>);
            }

            public IUser Cashier { get; }

            public DateTime Time { get; }

            public decimal Change => _change;

            public IEnumerable<PrintTemplatesCore.IOrderPaymentTransaction> PaymentTransactions => _paymentTransactions.Value;

            public IEnumerable<PrintTemplatesCore.IDiscountItem> DiscountsForPaymentsAsDiscount => _discountsForPaymentsAsDiscount.Value;

            /// <summary>
            /// Flattens one payment transaction for templates. IsPrepayClosedTransaction is true
            /// only when the runtime type implements IOrderPrepayClosedTransaction.
            /// CreditCounteragent is set only for credit transactions and is null otherwise.
            /// </summary>
            private sealed class OrderPaymentTransaction : PrintTemplatesCore.IOrderPaymentTransaction
            {
                internal OrderPaymentTransaction(IOrderPaymentTransaction transaction, WrapContext context)
                {
                    if (transaction == null)
                        throw new ArgumentNullException(nameof(transaction));
                    if (context == null)
                        throw new ArgumentNullException(nameof(context));

                    Sum = transaction.Sum;
                    PaymentType = context.WrapOrGetWrapped(transaction.PaymentType);
                    IsPrepayClosedTransaction = transaction is IOrderPrepayClosedTransaction;
                    CreditCounteragent = transaction is ICreditPaymentTransaction creditTransaction
                        ? context.WrapOrGetWrapped(creditTransaction.Counteragent)
                        : null;
                }

                public decimal Sum { get; }
                public IPaymentType PaymentType { get; }
                public bool IsPrepayClosedTransaction { get; }
                public IUser CreditCounteragent { get; }
            }
        }

        /// <summary>
        /// Client card data, built only for table-service orders. Throws InvalidOperationException
        /// otherwise.
        /// </summary>
        private sealed class ClientBindingImpl : IClientBinding
        {
            internal ClientBindingImpl(ICommonOrder order)
            {
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (!order.IsTableServiceOrder())
                    throw new InvalidOperationException();

                // A missing card number becomes an empty string. The payment limit stays nullable.
                CardNumber = order.ClientCardNumber ?? string.Empty;
                PaymentLimit = order.ClientPaymentsLimit;
            }

            public string CardNumber { get; }
            public decimal? PaymentLimit { get; }
        }

        /// <summary>
        /// Base payment model. It is not sealed so that the nested credit and write-off types can
        /// extend it. Its private constructor means only those nested types and Create can build
        /// instances.
        /// </summary>
        private class PaymentItem : PrintTemplatesCore.IPaymentItem
        {
            private readonly CurrencyInfo _currencyInfo;

            private PaymentItem(IPaymentItem paymentItem, WrapContext context)
            {
                if (paymentItem == null)
                    throw new ArgumentNullException(nameof(paymentItem));
                if (context == null)
                    throw new ArgumentNullException(nameof(context));

                Sum = paymentItem.Sum;
                Type = context.WrapOrGetWrapped(paymentItem.Type);
                // The null-conditional gives null when there is no donation info, and that null
                // goes to the null-safe wrap.
                DonationType = context.NullSafeWrapOrGetWrapped(paymentItem.DonationInfo?.DonationType);
                IsPrepay = paymentItem.Prepay;
                IsProcessedAsDiscount = paymentItem.IsProcessedAsDiscount;
                IsPreliminary = paymentItem.IsPreliminary;
                IsProcessedExternally = paymentItem.IsProcessedExternally;
                Status = EnumConverters.Convert(paymentItem.Status);
                FailedToRemovePrepayOnStorno = paymentItem.FailedToRemovePrepayOnStorno;
                Comment = paymentItem.Comment;
                // For credit items the counteragent is looked up by id in server entities.
                // CreditPaymentItem.Counteragent looks up the same user again, so credit items
                // carry it in both properties, and other items get null here.
                CreditCounteragent = (paymentItem as ICreditPaymentItem) is { } creditPaymentItem
                    ? context.NullSafeWrapOrGetWrapped(Services.ServerEntities.TryGet<ServicesData.IUser>(creditPaymentItem.CreditCounteragentId))
                    : null;
                // Currency info exists only when the source payment has it. It is built from the
                // wrapped currency and the source rate and sum.
                _currencyInfo = paymentItem.CurrencyInfo == null
                    ? null
                    : new CurrencyInfo(context.WrapOrGetWrapped(paymentItem.CurrencyInfo.Currency), paymentItem.CurrencyInfo.Rate, paymentItem.CurrencyInfo.Sum);
                GuestId = paymentItem.GuestId;
            }

            /// <summary>
            /// Factory that picks the model type from the payment's runtime type. Credit is tested
            /// before write-off, so a payment implementing both becomes a CreditPaymentItem.
            /// Anything else becomes a plain PaymentItem.
            /// </summary>
            internal static PrintTemplatesCore.IPaymentItem Create(IPaymentItem paymentItem, WrapContext context)
            {
                if (paymentItem == null)
                    throw new ArgumentNullException(nameof(paymentItem));
                if (context == null)
                    throw new ArgumentNullException(nameof(context));

                if (paymentItem is ICreditPaymentItem creditPaymentItem)
                    return new CreditPaymentItem(creditPaymentItem, context);
                if (paymentItem is IWriteoffPaymentItem writeoffPaymentItem)
                    return new WriteoffPaymentItem(writeoffPaymentItem, context);

                return new PaymentItem(paymentItem, context);
            }

            public decimal Sum { get; }
            public IPaymentType Type { get; }
            public IDonationType DonationType { get; }
            public bool IsPrepay { get; }
            public bool IsProcessedAsDiscount { get; }
            public bool IsPreliminary { get; }
            public bool IsProcessedExternally { get; }
            public PaymentItemStatus Status { get; }
            public bool FailedToRemovePrepayOnStorno { get; }
            public string Comment { get; }

            [Obsolete("Используйте ICreditPaymentItem.Counteragent")]
            public IUser CreditCounteragent { get; }

            public ICurrencyInfo CurrencyInfo => _currencyInfo;
            public Guid? GuestId { get; }

            /// <summary>
            /// Credit payment that also exposes the resolved counteragent through the non-obsolete
            /// Counteragent property.
            /// </summary>
            private sealed class CreditPaymentItem : PaymentItem, PrintTemplatesCore.ICreditPaymentItem
            {
                internal CreditPaymentItem(ICreditPaymentItem paymentItem, WrapContext context)
                    : base(paymentItem, context)
                {
                    Counteragent = context.NullSafeWrapOrGetWrapped(Services.ServerEntities.TryGet<ServicesData.IUser>(paymentItem.CreditCounteragentId));
                }

                public IUser Counteragent { get; }
            }

            /// <summary>
            /// Write-off payment that also exposes the employee it was written off to.
            /// </summary>
            private sealed class WriteoffPaymentItem : PaymentItem, PrintTemplatesCore.IWriteoffPaymentItem
            {
                internal WriteoffPaymentItem(IWriteoffPaymentItem paymentItem, WrapContext context)
                    : base(paymentItem, context)
                {
                    // Null when the source has no employee. Otherwise the employee is looked up
                    // again by id in server entities and wrapped null-safely.
                    Employee = paymentItem.Employee != null
                        ? context.NullSafeWrapOrGetWrapped(Services.ServerEntities.TryGet<ServicesData.IUser>(paymentItem.Employee.Id))
                        : null;
                }

                public IUser Employee { get; }
            }
        }

        /// <summary>
        /// One guest with its printed items. The items are the order's items whose GuestId matches,
        /// sorted by OrderRank. A root item can expand into one or two printed items, two when a
        /// compound item has a secondary component. The parameterless constructor gives the empty
        /// guest used for cheque tasks.
        /// </summary>
        private sealed class Guest : IGuest
        {
            internal Guest(IBaseOrderGuest guest, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, ConvertContext context)
            {
                if (guest == null)
                    throw new ArgumentNullException(nameof(guest));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (context == null)
                    throw new ArgumentNullException(nameof(context));
                if (orderPrices == null)
                    throw new ArgumentNullException(nameof(orderPrices));
                if (orderTaxes == null)
                    throw new ArgumentNullException(nameof(orderTaxes));

                GuestId = guest.Id;
                Name = guest.Name;
                OrderRank = guest.OrderRank;
                // ToList builds every item right away. That registers each entry model in the
                // context during Guest construction, which the Order constructor's discount
                // filtering relies on.
                Items = order.Items
                    .Where(item => item.GuestId == guest.Id)
                    .OrderBy(item => item.OrderRank)
                    .SelectMany(item => OrderEntry.Create(item, order, orderPrices, appliedDiscounts, orderTaxes, context))
                    .ToList();
            }

            /// <summary>
            /// Empty guest: GuestId stays Guid.Empty and Items is an empty array.
            /// </summary>
            internal Guest()
            {
                Name = string.Empty;
                OrderRank = 0;
                Items = Array.Empty<IOrderItem>();
            }

            public Guid GuestId { get; }
            public string Name { get; }
            public int OrderRank { get; }
            public IEnumerable<IOrderItem> Items { get; }

            /// <summary>
            /// Shared base for printed items, modifier entries and rate schedule entries. It
            /// registers itself and reads price, cost, VAT and local taxes for its source entry. It
            /// indexes orderPrices and orderTaxes directly by entry, so both must hold data for
            /// that entry. Its private constructor limits derivation to the nested types.
            /// </summary>
            private abstract class OrderEntry : IOrderEntry
            {
                private OrderEntry(IDishOrderEntry entry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, IOrderDeletionMethod deletionMethod, ConvertContext context)
                {
                    if (entry == null)
                        throw new ArgumentNullException(nameof(entry));
                    if (order == null)
                        throw new ArgumentNullException(nameof(order));
                    if (orderPrices == null)
                        throw new ArgumentNullException(nameof(orderPrices));
                    if (appliedDiscounts == null)
                        throw new ArgumentNullException(nameof(appliedDiscounts));
                    if (orderTaxes == null)
                        throw new ArgumentNullException(nameof(orderTaxes));
                    if (context == null)
                        throw new ArgumentNullException(nameof(context));

                    // This is the registration that FilterMissingDiscountEntries later finds
                    // through TryGetConverted. It runs in the base constructor, before any derived
                    // constructor body.
                    context.Register(entry, this);

                    Product = context.WrapContext.WrapOrGetWrapped(entry.Dish);
                    ProductCustomName = entry.DishCustomName;
                    ProductCategory = context.WrapContext.NullSafeWrapOrGetWrapped(entry.Category);
                    Amount = entry.Amount;
                    Price = orderPrices[entry].Price;
                    Cost = orderPrices[entry].Cost;

                    // Local taxes are computed from the entry's tax category, its price info and
                    // the applied discounts.
                    var localTaxesData = Services.Orders.GetLocalTaxesData(entry, order, orderTaxes[entry].TaxCategory, orderPrices[entry], appliedDiscounts, false);

                    // Local taxes are listed only when data exists and the payable amount is
                    // non-zero. An entry with a payable amount of 0 prints no local taxes, even
                    // when data exists.
                    if (localTaxesData != null && orderPrices[entry].PayableAmount != decimal.Zero)
                    {
                        // Splits taxes into those included in the price and those added on top.
                        // Missing VAT percent or sum become 0. The Selects are not materialised,
                        // so each enumeration creates new OrderEntryTaxInfo objects.
                        localTaxesData.GetTaxes().Split(x => x.LocalTax.IncludedInPrice, out var includedTaxes, out var excludedTaxes);
                        IncludedLocalTaxes = includedTaxes
                            .Select(x => new OrderEntryTaxInfo(x.LocalTax.Name, x.Percent, x.Sum.Total, x.VatPercent ?? 0, x.VatSum?.Total ?? 0));
                        ExcludedLocalTaxes = excludedTaxes
                            .Select(x => new OrderEntryTaxInfo(x.LocalTax.Name, x.Percent, x.Sum.Total, x.VatPercent ?? 0, x.VatSum?.Total ?? 0));
                    }
                    else
                    {
                        // Empty lists rather than null, so templates can iterate both tax
                        // properties in every case.
                        IncludedLocalTaxes = new List<IOrderEntryTaxInfo>();
                        ExcludedLocalTaxes = new List<IOrderEntryTaxInfo>();
                    }

                    VatIncludedInPrice = entry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat);
                    Vat = orderTaxes[entry].VatPercent;
                    VatCategoryName = orderTaxes[entry].TaxCategory?.Name;
                    // Excluded VAT and included VAT come from separate service calls. Only the
                    // included-VAT call takes the applied discounts.
                    ExcludedVat = Services.Orders.GetExcludedTaxSumForOrderEntry(entry, order, orderPrices, orderTaxes, false);
                    IncludedVat = Services.Orders.GetIncludedVatSumForOrderEntry(entry, order, orderPrices, appliedDiscounts, orderTaxes);
                    // Null when no deletion method is supplied. Otherwise it carries the deletion
                    // type, comment and optional authorisation.
                    DeletionInfo = deletionMethod == null ? null : new OrderEntryDeletionInfo(deletionMethod, context.WrapContext);
                    // Null when the entry has no commodity mark. Otherwise it is the mark's
                    // barcode with characters invalid in XML removed.
                    CommodityCode = entry.CommodityMark?.MarkBarcode.RemoveInvalidXmlChars();
                    // Starts as the dish's own allergen names. ProductItem extends it with
                    // modifier allergens through the private init setter.
                    Allergens = Services.AllergenGroup.GetAllergenGroupsForProduct(entry.Dish.Id).Select(a => a.Name);
                }

                /// <summary>
                /// Entry point used by Guest. It forwards to the nested OrderItem factory, which
                /// decides how many printed items a root item becomes.
                /// </summary>
                internal static IEnumerable<IOrderItem> Create(IRootOrderItem item, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, ConvertContext context)
                {
                    return OrderItem.CreateOrderItem(item, order, orderPrices, appliedDiscounts, orderTaxes, context);
                }

                public IProduct Product { get; }
                public string ProductCustomName { get; }
                public IProductCategory ProductCategory { get; }
                public decimal Amount { get; }
                public decimal Price { get; }
                public decimal Cost { get; }
                public bool VatIncludedInPrice { get; }
                public decimal Vat { get; }
                public string VatCategoryName { get; }
                public decimal ExcludedVat { get; }
                public decimal IncludedVat { get; }
                public IEnumerable<IOrderEntryTaxInfo> ExcludedLocalTaxes { get; }
                public IEnumerable<IOrderEntryTaxInfo> IncludedLocalTaxes { get; }
                public IOrderEntryDeletionInfo DeletionInfo { get; }
                /// <summary>
                /// The private init setters let nested derived types such as ProductItem and
                /// ModifierEntry set these in their own constructors.
                /// </summary>
                public IFoodValue FoodValue { get; private init; }
                public IEnumerable<string> Allergens { get; private init; }
                public string CommodityCode { get; }

                /// <summary>
                /// Deletion details for a deleted entry. AuthData is null when the deletion method
                /// has no auth record.
                /// </summary>
                private sealed class OrderEntryDeletionInfo : IOrderEntryDeletionInfo
                {
                    internal OrderEntryDeletionInfo(IOrderDeletionMethod deletionMethod, WrapContext context)
                    {
                        if (deletionMethod == null)
                            throw new ArgumentNullException(nameof(deletionMethod));
                        if (context == null)
                            throw new ArgumentNullException(nameof(context));

                        AuthData = deletionMethod.Auth == null ? null : new AuthData(deletionMethod.Auth, context);
                        DeletionType = EnumConverters.Convert(deletionMethod.DeletionMethodType);
                        Comment = deletionMethod.Comment;
                    }

                    public IAuthData AuthData { get; }
                    public OrderEntryDeletionType DeletionType { get; }
                    public string Comment { get; }
                }

                /// <summary>
                /// Abstract top-level printed item, adding rank and waiter to OrderEntry. Its
                /// private constructor means only the nested TimePayServiceItem and ProductItem
                /// derive from it.
                /// </summary>
                private abstract class OrderItem : OrderEntry, IOrderItem
                {
                    public abstract IOrderCombo Combo { get; }

                    private OrderItem(IRootOrderItem item, IDishOrderEntry dishOrderEntry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, ConvertContext context)
                        : base(dishOrderEntry, order, orderPrices, appliedDiscounts, orderTaxes, item.DeletionMethod, context)
                    {
                        OrderRank = item.OrderRank;
                        Waiter = context.WrapContext.NullSafeWrapOrGetWrapped(item.Waiter);
                    }

                    /// <summary>
                    /// Dispatches by the runtime type of the root item. A product item gives one
                    /// ProductItem and a time-pay service item gives one TimePayServiceItem. Any
                    /// other item is cast to ICompoundOrderItem. A compound item without a
                    /// secondary component gives one ProductItem with no compound info. With a
                    /// secondary component it gives two ProductItems, primary first, sharing the
                    /// schema name.
                    /// </summary>
                    internal static IEnumerable<IOrderItem> CreateOrderItem(IRootOrderItem item, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, ConvertContext context)
                    {
                        if (item == null)
                            throw new ArgumentNullException(nameof(item));
                        if (order == null)
                            throw new ArgumentNullException(nameof(order));
                        if (context == null)
                            throw new ArgumentNullException(nameof(context));
                        if (orderPrices == null)
                            throw new ArgumentNullException(nameof(orderPrices));
                        if (orderTaxes == null)
                            throw new ArgumentNullException(nameof(orderTaxes));

                        // A plain product item is both the root item and the dish entry, so it is
                        // passed in both positions.
                        if (item is IProductOrderItem productItem)
                            return new[] { new ProductItem(productItem, productItem, order, orderPrices, appliedDiscounts, orderTaxes, context, null) };
                        if (item is ITimePayServiceOrderItem timeSerivceOrderItem)
                            return new[] { new TimePayServiceItem(timeSerivceOrderItem, order, orderPrices, appliedDiscounts, orderTaxes, context) };
                        // The cast throws InvalidCastException for an item that is none of the
                        // three handled kinds.
                        var compoundItem = (ICompoundOrderItem)item;

                        // Compound info is null here. ProductItem treats null like a primary
                        // component, so this single item also gets the common modifiers.
                        if (compoundItem.SecondaryComponent == null)
                            return new[] { new ProductItem(compoundItem, compoundItem.PrimaryComponent, order, orderPrices, appliedDiscounts, orderTaxes, context, null) };

                        // Both halves get the compound item as their root, so they share its rank,
                        // waiter, comment, times, combo and service barcode. Each half has its own
                        // dish entry for price and tax lookups and for registration.
                        var productItem1 = new ProductItem(compoundItem, compoundItem.PrimaryComponent, order, orderPrices, appliedDiscounts, orderTaxes, context, new ProductItem.CompoundOrderItemInfo(true, compoundItem.ModifierSchema.Name));
                        var productItem2 = new ProductItem(compoundItem, compoundItem.SecondaryComponent, order, orderPrices, appliedDiscounts, orderTaxes, context, new ProductItem.CompoundOrderItemInfo(false, compoundItem.ModifierSchema.Name));
                        return new[] { productItem1, productItem2 };
                    }

                    public int OrderRank { get; }
                    public IUser Waiter { get; }

                    /// <summary>
                    /// Item billed by time. It has no combo. Each rate schedule entry becomes its
                    /// own OrderEntry with its own price, taxes and registration, and each uses the
                    /// item's deletion method.
                    /// </summary>
                    private sealed class TimePayServiceItem : OrderItem, ITimePayServiceItem
                    {
                        internal TimePayServiceItem(ITimePayServiceOrderItem item, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, ConvertContext context)
                            : base(item, item, order, orderPrices, appliedDiscounts, orderTaxes, context)
                        {
                            TimeLimit = item.TimeLimit;
                            RateScheduleEntries = item.RateScheduleEntries
                                .Select(entry => new RateScheduleEntry(entry, order, orderPrices, appliedDiscounts, orderTaxes, item.DeletionMethod, context))
                                .ToList();
                        }

                        public TimeSpan? TimeLimit { get; }
                        public IEnumerable<PrintTemplatesCore.IRateScheduleEntry> RateScheduleEntries { get; }
                        public override IOrderCombo Combo => null;

                        /// <summary>
                        /// Adds nothing to OrderEntry. It exists so each schedule entry is typed as
                        /// a rate schedule entry for templates.
                        /// </summary>
                        private sealed class RateScheduleEntry : OrderEntry, PrintTemplatesCore.IRateScheduleEntry
                        {
                            internal RateScheduleEntry(IRateScheduleEntry entry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, IOrderDeletionMethod deletionMethod, ConvertContext context)
                                : base(entry, order, orderPrices, appliedDiscounts, orderTaxes, deletionMethod, context)
                            {
                            }
                        }
                    }

                    /// <summary>
                    /// Printed product item: a plain product or one component of a compound item.
                    /// It builds the cooking state, times, barcode, combo, modifiers, food value
                    /// and combined allergens.
                    /// </summary>
                    private sealed class ProductItem : OrderItem, IProductItem
                    {
                        /// <summary>
                        /// Computed on first read of UnitWeight.
                        /// </summary>
                        private readonly Lazy<decimal?> _unitWeightLazy;

                        internal ProductItem(ICookingOrderItem item, IDishOrderEntry dishOrderEntry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, ConvertContext context, ICompoundOrderItemInfo compoundsInfo)
                            : base(item, dishOrderEntry, order, orderPrices, appliedDiscounts, orderTaxes, context)
                        {
                            Comment = item.Comment == null ? null : new ProductItemComment(item.Comment);
                            ProductSize = context.WrapContext.NullSafeWrapOrGetWrapped(item.ProductSize);
                            // The amount is passed as a delegate, so GetUnitWeight reads it only
                            // if it needs it.
                            _unitWeightLazy = new Lazy<decimal?>(() => dishOrderEntry.Dish.GetUnitWeight(item.ProductSize, () => dishOrderEntry.Amount));
                            Course = item.Course;
                            State = EnumConverters.GetProductItemState(item, order);
                            PrintTime = item.PrintTime;
                            CookingStartTime = item.CookingStartTime;
                            CookingFinishTime = item.CookingFinishTime;
                            DeliverTime = item.ServeTime;
                            ServeGroupNumber = item.ServeGroupNumber;
                            CookingPlaceType = context.WrapContext.WrapOrGetWrapped(item.CookingPlaceType);
                            CookingPlace = context.WrapContext.WrapOrGetWrapped(item.CookingPlace);
                            HasMix = item.HasMix;
                            MixDeleted = item.MixDeleted;
                            // Built from the root item's id. Both halves of a compound item
                            // therefore get the same barcode.
                            ServiceChequeBarcode = BarcodeExtensions.CreateServiceChequeBarcodeEan13(item.Id).ToString();
                            CompoundsInfo = compoundsInfo;

                            // The combo, when the item belongs to one, is converted through the
                            // context.
                            var combo = item.TryGetCombo(order);
                            Combo = combo != null ? context.ConvertOrGetConverted(combo) : null;
                            if (item is IProductOrderItem productItem)
                            {
                                SimpleModifiers = productItem.FixedSimpleModifiers.Select(cb => new SimpleModifier(cb, cb.GetDefaultAmount(productItem), false, context.WrapContext)).ToList();
                                GroupModifiers = productItem.FixedGroupModifiers.Select(cb => new GroupModifier(cb, productItem, false, context.WrapContext)).ToList();
                                // Sorting on !IsCommonModifier puts common modifiers (false)
                                // before others, then orders by Rank. In this branch every entry
                                // has isCommon false, so the order is by Rank alone.
                                ModifierEntries = productItem.ChoiceBindingEntries.Select(cb => new ModifierEntry(cb, cb.GetDefaultAmount(productItem), productItem.ProductSize, order, orderPrices, appliedDiscounts, orderTaxes, context, false))
                                                            .OrderBy(m => !m.IsCommonModifier).ThenBy(m => m.Rank).ToList();
                                // Food value for the product at its size. Modifier entries make
                                // the same call with true for the second argument.
                                FoodValue = productItem.Dish.TryGetFoodValue(productItem.ProductSize, false) is { } productFoodValue ? new FoodValue(productFoodValue) : null;
                                // Adds allergens of modifier entries that have no DeletionInfo,
                                // then removes duplicates. For example, dish {A}, live modifiers
                                // {A, B} and a deleted modifier {C} give {A, B}.
                                Allergens = Allergens.Concat(ModifierEntries.Where(m => m.DeletionInfo == null).SelectMany(m => m.Allergens)).Distinct();
                            }
                            else
                            {
                                var compoundItem = (ICompoundOrderItem)item;

                                // The primary component, or a compound without a secondary,
                                // receives the common modifiers along with its own. The secondary
                                // component gets only its own modifiers.
                                if (compoundsInfo == null || compoundsInfo.IsPrimaryComponent)
                                {
                                    // Common modifiers take default amounts relative to the whole
                                    // compound item. Primary-component modifiers take them
                                    // relative to the primary component. The sort places the
                                    // common ones first.
                                    ModifierEntries = compoundItem.CommonModifiers.Select(cb => new ModifierEntry(cb, cb.GetDefaultAmount(compoundItem), compoundItem.ProductSize, order, orderPrices, appliedDiscounts, orderTaxes, context, true))
                                        .Concat(compoundItem.PrimaryComponent.Modifiers.Select(cb => new ModifierEntry(cb, cb.GetDefaultAmount(compoundItem.PrimaryComponent), compoundItem.ProductSize, order, orderPrices, appliedDiscounts, orderTaxes, context, false)))
                                        .OrderBy(m => !m.IsCommonModifier).ThenBy(m => m.Rank).ToList();
                                    // Common simple modifiers are flagged isCommon. Splittable
                                    // ones are included with defaults relative to the primary
                                    // component.
                                    SimpleModifiers = compoundItem.FixedCommonSimpleModifiers.Select(cb => new SimpleModifier(cb, cb.GetDefaultAmount(compoundItem), true, context.WrapContext))
                                                                                    .Concat(compoundItem.FixedSplittableSimpleModifiers.Select(cb => new SimpleModifier(cb, cb.GetDefaultAmount(compoundItem.PrimaryComponent), false, context.WrapContext)))
                                                                                    .ToList();
                                    // Group modifiers follow the same split. Common ones use the
                                    // GroupModifier overload for a root item, splittable ones the
                                    // overload for a component.
                                    GroupModifiers = compoundItem.FixedCommonGroupModifiers.Select(cb => new GroupModifier(cb, compoundItem, true, context.WrapContext))
                                                                                    .Concat(compoundItem.FixedSplittableGroupModifiers.Select(cb => new GroupModifier(cb, compoundItem.PrimaryComponent, false, context.WrapContext)))
                                                                                    .ToList();
                                    FoodValue = compoundItem.PrimaryComponent.Dish.TryGetFoodValue(compoundItem.ProductSize, false) is { } comboFoodValue ? new FoodValue(comboFoodValue) : null;
                                    // Adds the allergens of every modifier entry built above,
                                    // common ones included, then removes duplicates.
                                    Allergens = Allergens.Concat(ModifierEntries.SelectMany(m => m.Allergens)).Distinct();
                                }
                                else
                                {
                                    // Only the secondary component's own modifiers, since the
                                    // common modifiers are listed on the primary half.
                                    ModifierEntries = compoundItem.SecondaryComponent.Modifiers.Select(cb => new ModifierEntry(cb, cb.GetDefaultAmount(compoundItem.SecondaryComponent), compoundItem.ProductSize, order, orderPrices, appliedDiscounts, orderTaxes, context, false))
                                                                                    .OrderBy(m => !m.IsCommonModifier).ThenBy(m => m.Rank).ToList();
                                    // Splittable simple and group modifiers, with defaults
                                    // relative to the secondary component.
                                    SimpleModifiers = compoundItem.FixedSplittableSimpleModifiers.Select(cb => new SimpleModifier(cb, cb.GetDefaultAmount(compoundItem.SecondaryComponent), false, context.WrapContext))
                                                                                    .ToList();
                                    GroupModifiers = compoundItem.FixedSplittableGroupModifiers.Select(cb => new GroupModifier(cb, compoundItem.SecondaryComponent, false, context.WrapContext))
                                                                                    .ToList();
                                    FoodValue = compoundItem.SecondaryComponent.Dish.TryGetFoodValue(compoundItem.ProductSize, false) is { } splitComboFoodValue ? new FoodValue(splitComboFoodValue) : null;
                                    // The common modifiers are not listed on this half, but their
                                    // allergens are looked up by dish id and added. Both halves
                                    // therefore show them.
                                    var commonModifiersIds = compoundItem.CommonModifiers.Select(m => m.Dish.Id).ToArray();
                                    var commonAllergens = Services.AllergenGroup.GetAllergenGroupsForProducts(commonModifiersIds).Select(ag => ag.Name).ToArray();
                                    Allergens = Allergens.Concat(commonAllergens).Concat(ModifierEntries.SelectMany(m => m.Allergens)).Distinct();
                                }
                            }
                        }

                        public IProductItemComment Comment { get; }
                        public IProductItemSize ProductSize { get; }
                        /// <summary>
                        /// Evaluated once on first read, through the Lazy field.
                        /// </summary>
                        public decimal? UnitWeight
                        {
                            get
                            {
                                return _unitWeightLazy.Value;
                            }
                        }

                        public int Course { get; }
                        public ProductItemState State { get; }

                        public DateTime? PrintTime { get; }
                        public DateTime? CookingStartTime { get; }
                        public DateTime? CookingFinishTime { get; }
                        public DateTime? DeliverTime { get; }
                        public int ServeGroupNumber { get; }
                        public ICookingPlaceType CookingPlaceType { get; }
                        public IRestaurantSection CookingPlace { get; }

                        public bool HasMix { get; }
                        public bool MixDeleted { get; }
                        public string ServiceChequeBarcode { get; }

                        public IEnumerable<ISimpleModifier> SimpleModifiers { get; }
                        public IEnumerable<IGroupModifier> GroupModifiers { get; }
                        public IEnumerable<IModifierEntry> ModifierEntries { get; }
                        public ICompoundOrderItemInfo CompoundsInfo { get; }
                        public override IOrderCombo Combo { get; }

                        /// <summary>
                        /// Comment text of an item, with a flag saying whether the comment was
                        /// deleted.
                        /// </summary>
                        private sealed class ProductItemComment : IProductItemComment
                        {
                            internal ProductItemComment(IProductOrderItemComment comment)
                            {
                                if (comment == null)
                                    throw new ArgumentNullException(nameof(comment));

                                Text = comment.Comment;
                                Deleted = comment.Deleted;
                            }

                            public string Text { get; }
                            public bool Deleted { get; }
                        }

        /// <summary>
        /// Fixed simple modifier binding. Equality compares amounts, the independence flag, product
        /// and cooking place. IsCommonModifier is left out of both Equals and the hash, so a common
        /// binding and a non-common binding with the same values are equal.
        /// </summary>
        private sealed class SimpleModifier : ISimpleModifier
                        {
                            internal SimpleModifier(IFixedSimpleChoiceBinding choiceBinding, int defaultAmount, bool isCommon, WrapContext context)
                            {
                                if (choiceBinding == null)
                                    throw new ArgumentNullException(nameof(choiceBinding));
                                if (context == null)
                                    throw new ArgumentNullException(nameof(context));

                                MinimumAmount = choiceBinding.MinimumAmount;
                                MaximumAmount = choiceBinding.MaximumAmount;
                                DefaultAmount = defaultAmount;
                                AmountIndependentOfParentAmount = choiceBinding.AmountIndependentOfParentAmount;
                                IsCommonModifier = isCommon;
                                Product = context.WrapOrGetWrapped(choiceBinding.Product);
                                CookingPlace = context.WrapOrGetWrapped(choiceBinding.CookingPlace);
                            }

                            public int MinimumAmount { get; }
                            public int MaximumAmount { get; }
                            public IProduct Product { get; }
                            public IRestaurantSection CookingPlace { get; }
                            public int DefaultAmount { get; }
                            public bool AmountIndependentOfParentAmount { get; }
                            public bool IsCommonModifier { get; }

                            /// <summary>
                            /// Compares the same fields that GetHashCode mixes, which keeps equal
                            /// objects at equal hash codes.
                            /// </summary>
                            private bool Equals(SimpleModifier other)
                            {
                                return MinimumAmount == other.MinimumAmount
                                       && MaximumAmount == other.MaximumAmount
                                       && DefaultAmount == other.DefaultAmount
                                       && AmountIndependentOfParentAmount == other.AmountIndependentOfParentAmount
                                       && Product.Equals(other.Product)
                                       && CookingPlace.Equals(other.CookingPlace);
                            }

                            public override bool Equals(object obj)
                            {
                                if (ReferenceEquals(null, obj))
                                    return false;
                                if (ReferenceEquals(this, obj))
                                    return true;
                                return obj is SimpleModifier && Equals((SimpleModifier)obj);
                            }

                            /// <summary>
                            /// Folds each field into the hash with multiply-by-397 then XOR. It is
                            /// unchecked so overflow wraps. For example, Min 0 and Max 1 give
                            /// 0*397^1 = 1, then a Default of 0 gives 1*397^0 = 397.
                            /// </summary>
                            public override int GetHashCode()
                            {
                                unchecked
                                {
                                    var hashCode = MinimumAmount;
                                    hashCode = (hashCode * 397) ^ MaximumAmount;
                                    hashCode = (hashCode * 397) ^ DefaultAmount;
                                    hashCode = (hashCode * 397) ^ AmountIndependentOfParentAmount.GetHashCode();
                                    hashCode = (hashCode * 397) ^ Product.GetHashCode();
                                    hashCode = (hashCode * 397) ^ CookingPlace.GetHashCode();
                                    return hashCode;
                                }
                            }
                        }

                        /// <summary>
                        /// Fixed child binding inside a group. It works like SimpleModifier and
                        /// also compares and hashes HideIfDefaultAmount. IsCommonModifier again
                        /// takes no part in equality.
                        /// </summary>
                        private sealed class ChildModifier : IChildModifier
                        {
                            internal ChildModifier(IFixedChildChoiceBinding choiceBinding, int defaultAmount, bool isCommon, WrapContext context)
                            {
                                if (choiceBinding == null)
                                    throw new ArgumentNullException(nameof(choiceBinding));
                                if (context == null)
                                    throw new ArgumentNullException(nameof(context));

                                MinimumAmount = choiceBinding.MinimumAmount;
                                MaximumAmount = choiceBinding.MaximumAmount;
                                DefaultAmount = defaultAmount;
                                AmountIndependentOfParentAmount = choiceBinding.AmountIndependentOfParentAmount;
                                HideIfDefaultAmount = choiceBinding.HideIfDefaultAmount;
                                IsCommonModifier = isCommon;
                                Product = context.WrapOrGetWrapped(choiceBinding.Product);
                                CookingPlace = context.WrapOrGetWrapped(choiceBinding.CookingPlace);
                            }

                            public int MinimumAmount { get; }
                            public int MaximumAmount { get; }
                            public IProduct Product { get; }
                            public IRestaurantSection CookingPlace { get; }
                            public int DefaultAmount { get; }
                            public bool AmountIndependentOfParentAmount { get; }
                            public bool IsCommonModifier { get; }
                            public bool HideIfDefaultAmount { get; }

                            private bool Equals(ChildModifier other)
                            {
                                return MinimumAmount == other.MinimumAmount
                                       && MaximumAmount == other.MaximumAmount
                                       && DefaultAmount == other.DefaultAmount
                                       && AmountIndependentOfParentAmount == other.AmountIndependentOfParentAmount
                                       && HideIfDefaultAmount == other.HideIfDefaultAmount
                                       && Product.Equals(other.Product)
                                       && CookingPlace.Equals(other.CookingPlace);
                            }

                            public override bool Equals(object obj)
                            {
                                if (ReferenceEquals(null, obj))
                                    return false;
                                if (ReferenceEquals(this, obj))
                                    return true;
                                return obj is ChildModifier && Equals((ChildModifier)obj);
                            }

                            public override int GetHashCode()
                            {
                                unchecked
                                {
                                    var hashCode = MinimumAmount;
                                    hashCode = (hashCode * 397) ^ MaximumAmount;
                                    hashCode = (hashCode * 397) ^ DefaultAmount;
                                    hashCode = (hashCode * 397) ^ AmountIndependentOfParentAmount.GetHashCode();
                                    hashCode = (hashCode * 397) ^ HideIfDefaultAmount.GetHashCode();
                                    hashCode = (hashCode * 397) ^ Product.GetHashCode();
                                    hashCode = (hashCode * 397) ^ CookingPlace.GetHashCode();
                                    return hashCode;
                                }
                            }
                        }

                        /// <summary>
                        /// Fixed group modifier with its child bindings. The private constructor
                        /// sets the shared fields. The two overloads differ only in the parent used
                        /// for default amounts and the zero-mutex check: a compound component or a
                        /// root item.
                        /// </summary>
                        private sealed class GroupModifier : IGroupModifier
                        {
                            private GroupModifier(IFixedGroupChoiceBinding choiceBinding, WrapContext context)
                            {
                                if (choiceBinding == null)
                                    throw new ArgumentNullException(nameof(choiceBinding));
                                if (context == null)
                                    throw new ArgumentNullException(nameof(context));

                                MinimumAmount = choiceBinding.MinimumAmount;
                                MaximumAmount = choiceBinding.MaximumAmount;
                                ProductGroup = context.WrapOrGetWrapped(choiceBinding.ProductGroup);
                            }

                            internal GroupModifier(IFixedGroupChoiceBinding choiceBinding, ICompoundItemComponent parent, bool isCommon, WrapContext context)
                                : this(choiceBinding, context)
                            {
                                if (parent == null)
                                    throw new ArgumentNullException(nameof(parent));

                                // Children that IsZeroMutexModifier reports for this parent are
                                // left out. The rest take default amounts relative to the parent
                                // and the group.
                                ChildModifiers = choiceBinding.ChildBindings
                                    .Where(cb => !cb.IsZeroMutexModifier(parent, choiceBinding))
                                    .Select(cb => new ChildModifier(cb, cb.GetDefaultAmount(parent, choiceBinding.ProductGroup), isCommon, context))
                                    .ToList();
                            }

                            internal GroupModifier(IFixedGroupChoiceBinding choiceBinding, IRootOrderItem parent, bool isCommon, WrapContext context)
                                : this(choiceBinding, context)
                            {
                                if (parent == null)
                                    throw new ArgumentNullException(nameof(parent));

                                ChildModifiers = choiceBinding.ChildBindings
                                    .Where(cb => !cb.IsZeroMutexModifier(parent, choiceBinding))
                                    .Select(cb => new ChildModifier(cb, cb.GetDefaultAmount(parent, choiceBinding.ProductGroup), isCommon, context))
                                    .ToList();
                            }

                            public int MinimumAmount { get; }

                            public int MaximumAmount { get; }

                            public IProductGroup ProductGroup { get; }

                            public IEnumerable<IChildModifier> ChildModifiers { get; }

                            private bool Equals(GroupModifier other)
                            {
                                return MinimumAmount == other.MinimumAmount
                                       && MaximumAmount == other.MaximumAmount
                                       && ProductGroup.Equals(other.ProductGroup)
                                       && ChildModifiersEquals(other);
                            }

                            /// <summary>
                            /// Order-insensitive comparison: equal counts, and every child of this
                            /// group found in the other by ChildModifier.Equals. With duplicates,
                            /// multiplicities are not compared, so [x, x, y] equals [x, y, y].
                            /// </summary>
                            private bool ChildModifiersEquals(GroupModifier other)
                            {
                                return ChildModifiers.Count() == other.ChildModifiers.Count() && ChildModifiers.All(l => other.ChildModifiers.Contains(l));
                            }

                            public override bool Equals(object obj)
                            {
                                if (ReferenceEquals(null, obj))
                                    return false;
                                if (ReferenceEquals(this, obj))
                                    return true;
                                return obj is GroupModifier && Equals((GroupModifier)obj);
                            }

                            /// <summary>
                            /// Children are left out of the hash. Equal groups still hash alike
                            /// because they share min, max and group.
                            /// </summary>
                            public override int GetHashCode()
                            {
                                unchecked
                                {
                                    var hashCode = MinimumAmount;
                                    hashCode = (hashCode * 397) ^ MaximumAmount;
                                    hashCode = (hashCode * 397) ^ ProductGroup.GetHashCode();
                                    return hashCode;
                                }
                            }
                        }

                        /// <summary>
                        /// Modifier printed as its own entry, with price, taxes and registration
                        /// from OrderEntry. It also carries either a simple binding or a child
                        /// binding, never both.
                        /// </summary>
                        private sealed class ModifierEntry : OrderEntry, IModifierEntry
                        {
                            internal ModifierEntry(IChoiceBindingEntry entry, int defaultAmount, IProductSize size, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes, ConvertContext context, bool isCommon)
                                : base(entry, order, orderPrices, appliedDiscounts, orderTaxes, entry.DeletionMethod, context)
                            {
                                // No parent group means a simple binding. Otherwise the entry
                                // comes from a group, and only ChildModifier is set.
                                if (entry.ParentGroupModifer == null)
                                {
                                    SimpleModifier = new SimpleModifier(entry.SimpleChoiceBinding, defaultAmount, isCommon, context.WrapContext);
                                    ChildModifier = null;
                                }
                                else
                                {
                                    SimpleModifier = null;
                                    ChildModifier = new ChildModifier(entry.ChildChoiceBinding, defaultAmount, isCommon, context.WrapContext);
                                }

                                Rank = entry.Rank;
                                CookingPlaceType = context.WrapContext.WrapOrGetWrapped(entry.GetCookingPlaceType());
                                CookingPlace = context.WrapContext.WrapOrGetWrapped(entry.GetCookingPlace());
                                IsCommonModifier = isCommon;
                                // Modifier food value for the parent item's size. The true flag
                                // separates this from the product-level calls.
                                FoodValue = entry.Dish.TryGetFoodValue(size, true) is { } foodValue ? new FoodValue(foodValue) : null;
                            }

                            public ISimpleModifier SimpleModifier { get; }
                            public IChildModifier ChildModifier { get; }
                            public ICookingPlaceType CookingPlaceType { get; }
                            public IRestaurantSection CookingPlace { get; }
                            public bool IsCommonModifier { get; }
                            /// <summary>
                            /// Internal, because ProductItem uses it only as the second sort key
                            /// after IsCommonModifier.
                            /// </summary>
                            internal CompoundOrderRank Rank { get; }
                        }

                        /// <summary>
                        /// Marks which half of a split compound item a ProductItem is, plus the
                        /// compound's modifier schema name.
                        /// </summary>
                        internal sealed class CompoundOrderItemInfo : ICompoundOrderItemInfo
                        {
                            public CompoundOrderItemInfo(bool isPrimaryComponent, string modifierSchemaName)
                            {
                                IsPrimaryComponent = isPrimaryComponent;
                                ModifierSchemaName = modifierSchemaName;
                            }

                            public bool IsPrimaryComponent { get; }
                            public string ModifierSchemaName { get; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plain holder for one local tax line of an entry. Missing VAT values arrive here already
        /// replaced by 0.
        /// </summary>
        private sealed class OrderEntryTaxInfo : IOrderEntryTaxInfo
        {
            internal OrderEntryTaxInfo(string name, decimal percent, decimal sum, decimal vatPercent, decimal vatSum)
            {
                Name = name;
                Percent = percent;
                Sum = sum;
                VatPercent = vatPercent;
                VatSum = vatSum;
            }

            public string Name { get; }

            public decimal Percent { get; }

            public decimal Sum { get; }

            public decimal VatPercent { get; }

            public decimal VatSum { get; }
        }
    }
}
