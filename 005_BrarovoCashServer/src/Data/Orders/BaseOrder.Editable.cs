/*
 * Keeps one order as a read-only record. The long constructor first rejects null arguments and
 * null collection elements, then stores copies of the incoming collections in readonly fields.
 * Only after that does it run CheckInvariants, which reads those stored fields and throws
 * InvalidOperationException when status, payments, VAT invoice data or combos disagree. Getters
 * hand the stored values out unchanged. The lock-support methods return this instance in its
 * lockable roles, build localized lock messages and yield a linked reserve entity as a dependent.
 * Building a modified order is left to the IBaseOrderBuilder that a subclass returns from
 * CreateBuilder, which the obsolete Builder property caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.PriceCategories;
using Brarovo.CashServer.Data.Orders.SetOperations.CollectionOperations;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;
using System.Reactive.Linq;
using Brarovo.CashServer.Configs.Services.Interfaces;

namespace Brarovo.CashServer.Data.Orders
{
    /// <summary>
    /// Every persisted field below is readonly and set only in a constructor, so an instance never
    /// changes after it is built; subclasses decide which builder CreateBuilder returns.
    /// </summary>
    [FrontRootEntity(IsImmutable = true, IsUpgradable = true)]
    internal abstract class BaseOrder : SynchronizedFrontEntity, IBaseOrderEntity, IFriendlyLockable, ILockableWithDependents
    {
        #region Начало.Стандартные вспомогательные элементы

        /// <summary>
        /// Field initializers still run here, so the collections become empty arrays and every
        /// other field keeps its type default; unlike the main constructor, this one makes no
        /// argument or invariant checks.
        /// </summary>
        protected BaseOrder() { }

        #endregion Начало.Стандартные вспомогательные элементы

        #region Средняя.Стандартный конструктор

        // ReSharper disable once TooManyDependencies
        protected BaseOrder(
            Guid id,
            DateTime? pricingTime,
            IOrderCloseInfo closeInfo,
            VatInvoiceParameters vatInvoiceParameters,
            IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters,
            OrderVatInvoiceInfo vatInvoiceInfo,
            IDictionary<Guid, OrderVatInvoiceInfo> detailedVatInvoiceInfo,
            IAppliedPriceCategory appliedPriceCategory,
            IClientPriceCategory defaultPriceCategory,
            IEnumerable<IRootOrderItem> items,
            IDiscountsContainer discounts,
            IEnumerable<BaseBonusItem> bonusItems,
            IDictionary<Guid, int> printerCounters,
            int number,
            IEnumerable<int> fiscalChequeNumbers,
            DateTime openTime,
            IEnumerable<IPaymentItem> payments,
            IEnumerable<IPaymentItem> donations,
            IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates,
            IEnumerable<IBaseOrderGuest> guests,
            int positionInWaiterOrders,
            DateTime? prechequeTime,
            int repeatBillNumber,
            IRestaurantSection restaurantSection,
            OrderStatus status,
            TablesList tables,
            IUser waiter,
            Guid sessionId,
            IOrderStornoEvent stornoEvent,
            OrderIdAndNum sourceOrderInfo,
            OrderIdAndNum groupOrderInfo,
            OrderIdAndNum childOrderInfo,
            int initialGuestsAmount,
            Guid reserveId,
            bool billInProgress,
            bool billCancelledWithoutConfirmation,
            Guid cashRegisterIdPaymentFailed,
            Guid cashRegisterIdPrepayFailed,
            bool isShutdownOnClosing,
            bool needHideOnCashRegister,
            bool wasPrepayed,
            decimal deletedNewItemsAmount,
            decimal deletedNewItemsSum,
            int nextServeGroupNumber,
            IOrderType orderType,
            string originName,
            string comment,
            IEnumerable<IRemovedOrderItem> removedOrderItems,
            IEnumerable<Guid> customerIds,
            IEnumerable<IOrderCombo> combos,
            Dictionary<string, ExternalDataItem> externalData,
            ICard51OrderInfo braratroCard51Info,
            IDelayedDeletionInfo delayedDeletionInfo,
            bool isTopCookingPriority,
            int cookingPriority,
            string tabName,
            bool? isVatIncludedOverride,
            DateTime? lastChangeTimeByWaiter,
            PaymentSplitMode paymentSplitMode,
            string externalNumber,
            Guid? parentOrderId,
            ChequeAdditionalInfo chequeAdditionalInfo)
            :
                base(id)
        {
            // Only these arguments must be non-null; the rest, such as closeInfo, waiter,
            // stornoEvent, the VAT data or the price categories, may be null. All of these checks
            // run before any field is assigned.
            if (items == null) throw new ArgumentNullException("items");
            if (discounts == null) throw new ArgumentNullException("discounts");
            if (bonusItems == null) throw new ArgumentNullException("bonusItems");
            if (printerCounters == null) throw new ArgumentNullException("printerCounters");
            if (fiscalChequeNumbers == null) throw new ArgumentNullException("fiscalChequeNumbers");
            if (payments == null) throw new ArgumentNullException("payments");
            if (donations == null) throw new ArgumentNullException("donations");
            if (fixedCurrencyRates == null) throw new ArgumentNullException("fixedCurrencyRates");
            if (guests == null) throw new ArgumentNullException("guests");
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            if (tables == null) throw new ArgumentNullException("tables");
            if (removedOrderItems == null) throw new ArgumentNullException("removedOrderItems");
            if (customerIds == null) throw new ArgumentNullException("customerIds");
            if (combos == null) throw new ArgumentNullException("combos");
            if (externalData == null) throw new ArgumentNullException("externalData");
            if (braratroCard51Info == null) throw new ArgumentNullException("braratroCard51Info");

            // Element checks cover the collections of reference types; customerIds and
            // fiscalChequeNumbers hold value types and printerCounters is a dictionary, so they
            // need none. Each Any call walks its sequence once, and the copy below walks it again.
            if (items.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "items");
            if (bonusItems.Any(i => i == null))
                throw new ArgumentException("Collection contains null elements", "bonusItems");
            if (payments.Any(i => i == null))
                throw new ArgumentException("Collection contains null elements", "payments");
            if (donations.Any(i => i == null))
                throw new ArgumentException("Collection contains null elements", "donations");
            if (guests.Any(i => i == null))
                throw new ArgumentException("Collection contains null elements", "guests");
            if (removedOrderItems.Any(i => i == null))
                throw new ArgumentException("Collection contains null elements", "removedOrderItems");
            if (combos.Any(i => i == null))
                throw new ArgumentException("Collection contains null elements", "combos");

            this.pricingTime = pricingTime;
            this.closeInfo = closeInfo;
            this.vatInvoiceParameters = vatInvoiceParameters;
            // A null dictionary stays null through the ?. operator, which CheckInvariants relies
            // on to tell the single form from the detailed one; otherwise a new dictionary is
            // built with the same keys and each value passed through Serializer.DeepClone. The
            // invoice info on the next line is handled the same way.
            this.detailedVatInvoiceParameters =
                detailedVatInvoiceParameters?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
            this.vatInvoiceInfo = vatInvoiceInfo;
            this.detailedVatInvoiceInfo = detailedVatInvoiceInfo?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
            this.appliedPriceCategory = appliedPriceCategory;
            this.defaultPriceCategory = defaultPriceCategory;
            // items, and further down fiscalChequeNumbers, removedOrderItems, customerIds and
            // combos, are copied into new lists that hold the same element references, while
            // bonusItems, payments, donations and guests have every element passed through
            // Serializer.DeepClone.
            this.items = items.ToList();
            // The cast requires the concrete DiscountsContainer; any other IDiscountsContainer
            // implementation throws InvalidCastException here, and the field then holds whatever
            // Clone returns.
            this.discounts = ((DiscountsContainer) discounts).Clone();
            this.bonusItems = bonusItems.Select(Serializer.DeepClone).ToList();
            // A new dictionary, so entries later added to or removed from the caller's
            // printerCounters do not reach this order, nor the reverse; fixedCurrencyRates and
            // externalData below get the same treatment through ToDictionary.
            this.printerCounters = new Dictionary<Guid, int>(printerCounters);
            this.number = number;
            this.fiscalChequeNumbers = fiscalChequeNumbers.ToList();
            this.openTime = openTime;
            this.payments = payments.Select(Serializer.DeepClone).ToList();
            this.donations = donations.Select(Serializer.DeepClone).ToList();
            this.fixedCurrencyRates = fixedCurrencyRates.ToDictionary(p => p.Key, p => p.Value);

            this.guests = guests.Select(Serializer.DeepClone).ToList();
            this.positionInWaiterOrders = positionInWaiterOrders;
            this.prechequeTime = prechequeTime;
            this.repeatBillNumber = repeatBillNumber;
            this.restaurantSection = restaurantSection;
            this.status = status;
            // tables, restaurantSection, waiter and the other single references are stored exactly
            // as given, with no copying.
            this.tables = tables;
            this.waiter = waiter;
            this.sessionId = sessionId;
            this.stornoEvent = stornoEvent;
            this.sourceOrderInfo = sourceOrderInfo;
            this.groupOrderInfo = groupOrderInfo;
            this.childOrderInfo = childOrderInfo;
            this.initialGuestsAmount = initialGuestsAmount;
            this.reserveId = reserveId;
            this.billInProgress = billInProgress;
            this.billCancelledWithoutConfirmation = billCancelledWithoutConfirmation;
            this.cashRegisterIdPaymentFailed = cashRegisterIdPaymentFailed;
            this.cashRegisterIdPrepayFailed = cashRegisterIdPrepayFailed;
            this.isShutdownOnClosing = isShutdownOnClosing;
            this.needHideOnCashRegister = needHideOnCashRegister;
            this.wasPrepayed = wasPrepayed;
            this.deletedNewItemsAmount = deletedNewItemsAmount;
            this.deletedNewItemsSum = deletedNewItemsSum;
            this.nextServeGroupNumber = nextServeGroupNumber;
            this.orderType = orderType;
            this.originName = originName;
            this.comment = comment;
            this.removedOrderItems = removedOrderItems.ToList();
            this.customerIds = customerIds.ToList();
            this.combos = combos.ToList();
            this.externalData = externalData.ToDictionary(p => p.Key, p => p.Value);
            this.braratroCard51Info = braratroCard51Info;
            this.delayedDeletionInfo = delayedDeletionInfo;
            this.isTopCookingPriority = isTopCookingPriority;
            this.cookingPriority = cookingPriority;
            this.tabName = tabName;
            this.isVatIncludedOverride = isVatIncludedOverride;
            this.lastChangeTimeByWaiter = lastChangeTimeByWaiter;
            this.paymentSplitMode = paymentSplitMode;
            this.externalNumber = externalNumber;
            this.parentOrderId = parentOrderId;
            this.chequeAdditionalInfo = chequeAdditionalInfo;
            // Runs last because it reads the stored fields (status, closeInfo, payments, the VAT
            // fields, items and combos) rather than the arguments; if it throws, the constructor
            // fails and no order is produced.
            CheckInvariants();
        }

        /// <summary>
        /// Cross-field rules that every order built by the main constructor must satisfy. The first
        /// failing rule throws InvalidOperationException, and the combo rules are checked only
        /// after all the others pass.
        /// </summary>
        private void CheckInvariants()
        {
            // A closed order must carry its close information; orders in any other status may have
            // closeInfo set or null.
            if (status == OrderStatus.CLOSED && closeInfo == null)
                throw new InvalidOperationException(string.Format(
                    "Order is in {0} {1} but {2} is null.", OrderStatus.CLOSED, "status",
                    "closeInfo"));

            // Duplicate detection is left to the HasDuplicates extension on the payment list;
            // donations get no such check.
            if (payments.HasDuplicates())
                throw new InvalidOperationException(
                    "The list of order payment items has duplicates.");

            // Externally fiscalized implies externally processed: a payment with
            // IsFiscalizedExternally true and IsProcessedExternally false fails, while every other
            // combination of the two flags passes.
            if (payments.Any(p => !p.IsProcessedExternally && p.IsFiscalizedExternally))
                throw new InvalidOperationException(
                    "Fiscalized externally payment must be externally processed.");

            // VAT invoice parameters come either as one object for the whole order or as a
            // dictionary keyed by Guid, never both; having neither is allowed. The same rule holds
            // for the invoice info checked just below.
            if (vatInvoiceParameters != null && detailedVatInvoiceParameters != null)
                throw new InvalidOperationException("Order cannot have both VatInvoiceParameters and DetailedVatInvoiceParameters.");

            if (vatInvoiceInfo != null && detailedVatInvoiceInfo != null)
                throw new InvalidOperationException("Order cannot have both VatInvoiceInfo and DetailedVatInvoiceInfo.");

            CheckComboInvariants();
        }

        /// <summary>
        /// Checks that each combo ranks ahead of the items it groups and belongs to the same guest
        /// as those items. Every offending pair is collected into one exception message.
        /// </summary>
        private void CheckComboInvariants()
        {
            // Deleted orders and orders without combos skip the combo rules entirely.
            if (Status == OrderStatus.DELETED || combos.IsEmpty())
            {
                return;
            }

            // ToDictionary throws ArgumentException if two items share an Id, so once any combo
            // exists a duplicate item id also fails construction.
            var itemsById = items.ToDictionary(i => i.Id);

            // Flattens every combo into (combo, item) pairs, one for each item id in
            // OrderRootItemsByGroups.Values. Pairs whose lookup yields null are dropped, so combo
            // ids that match no item are not checked by the rules below.
            var allCombosItems = combos.SelectMany(combo => combo.OrderRootItemsByGroups.Values.Select(itemId =>
            {
                return (combo, item: itemsById.TryGet(itemId));
            })).Where(e => e.item != null).ToList();

            // A combo must rank strictly before each of its items: with combo OrderRank 2, an item
            // with OrderRank 5 passes, while an item with OrderRank 2 or 1 is reported.
            var comboServesItemsBeforeComboName = allCombosItems
            .Where(i => i.combo.OrderRank >= i.item.OrderRank).ToList();

            if (comboServesItemsBeforeComboName.Any())
            {
                // All violations are joined with newlines into a single message, so one exception
                // lists every bad pair rather than only the first.
                throw new InvalidOperationException(string.Join(Environment.NewLine, comboServesItemsBeforeComboName
                    .Select(i => $"Combo ({i.combo.Id}) with OrderRank ({i.combo.OrderRank}) has orderItem ({i.item.Id}) with lower OrderRank ({i.item.OrderRank})")));
            }

            // Each item found for a combo must have the combo's GuestId; if a combo has GuestId A
            // and one of its items has GuestId B, that pair is reported.
            var mismatchGuestIdInCombosItems = allCombosItems.Where(i => i.combo.GuestId != i.item.GuestId).ToList();
            if (mismatchGuestIdInCombosItems.Any())
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, mismatchGuestIdInCombosItems.Select(i =>
                        $"Combo ({i.combo.Id}) for GuestId ({i.combo.GuestId}) has orderItem ({i.item.Id}) for GuestId ({i.item.GuestId})")));
            }
        }

        #endregion Средняя.Стандартный конструктор

        #region Средняя.Обязательные свойства

        /// <summary>
        /// These lists start as empty arrays, so an order made through the parameterless
        /// constructor exposes empty collections rather than null; the main constructor replaces
        /// each of them.
        /// </summary>
        [DefaultCollectionItemType(typeof(ProductOrderItem))] //чтобы отлавливать выброшенный declaring type
        private readonly IReadOnlyList<IRootOrderItem> items = Array.Empty<IRootOrderItem>();

        private readonly IReadOnlyList<BaseBonusItem> bonusItems = Array.Empty<BaseBonusItem>();
        private readonly IReadOnlyList<int> fiscalChequeNumbers = Array.Empty<int>();
        private readonly IReadOnlyList<IPaymentItem> payments = Array.Empty<IPaymentItem>();

        private readonly IReadOnlyList<IPaymentItem> donations = Array.Empty<IPaymentItem>();

        [DefaultCollectionItemType(typeof(BaseOrderGuest))]
        private readonly IReadOnlyList<IBaseOrderGuest> guests = Array.Empty<IBaseOrderGuest>();

        [DefaultCollectionItemType(typeof(RemovedOrderItem))]
        private readonly IReadOnlyList<IRemovedOrderItem> removedOrderItems = Array.Empty<IRemovedOrderItem>();
        private readonly IReadOnlyList<Guid> customerIds = Array.Empty<Guid>();

        [DefaultCollectionItemType(typeof(OrderCombo))]
        private readonly IReadOnlyList<IOrderCombo> combos = Array.Empty<IOrderCombo>();

        /// <summary>
        /// The getters return the stored lists themselves, typed as IReadOnlyList, which offers no
        /// members for changing them.
        /// </summary>
        public IReadOnlyList<IRootOrderItem> Items { get { return items; } }
        public IReadOnlyList<BaseBonusItem> BonusItems { get { return bonusItems; } }
        public IReadOnlyList<int> FiscalChequeNumbers { get { return fiscalChequeNumbers; } }
        public IReadOnlyList<IPaymentItem> Payments { get { return payments; } }
        public IReadOnlyList<IPaymentItem> Donations { get { return donations; } }
        public IReadOnlyList<IBaseOrderGuest> Guests { get { return guests; } }
        public IReadOnlyList<IRemovedOrderItem> RemovedOrderItems { get { return removedOrderItems; } }
        public IReadOnlyList<Guid> CustomerIds { get { return customerIds; } }
        public IReadOnlyList<IOrderCombo> Combos { get { return combos; } }

        #endregion Средняя.Обязательные свойства
        #region Средняя.Необязательные свойства

        /// <summary>
        /// Single-valued fields have no initializer, so after the parameterless constructor they
        /// hold null, zero, false, Guid.Empty or default(DateTime).
        /// </summary>
        private readonly DateTime? pricingTime;

        [DefaultType(typeof (OrderCloseInfo))]
        private readonly IOrderCloseInfo closeInfo;

        private readonly VatInvoiceParameters vatInvoiceParameters;
        /// <summary>
        /// Null unless per-Guid parameters were passed in; CheckInvariants forbids setting this
        /// together with vatInvoiceParameters.
        /// </summary>
        private readonly IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters;

        private readonly OrderVatInvoiceInfo vatInvoiceInfo;
        private readonly IDictionary<Guid, OrderVatInvoiceInfo> detailedVatInvoiceInfo;

        [DefaultType(typeof (ManuallyAppliedPriceCategory))]
        private readonly IAppliedPriceCategory appliedPriceCategory;

        [DefaultType(typeof (ClientPriceCategory))]
        private readonly IClientPriceCategory defaultPriceCategory;

        /// <summary>
        /// Holds the result of Clone on the container passed to the constructor, not the caller's
        /// instance.
        /// </summary>
        [DefaultType(typeof (DiscountsContainer))]
        private readonly IDiscountsContainer discounts;

        [DefaultType(typeof(Dictionary<Guid, int>))]
        private readonly IDictionary<Guid, int> printerCounters;

        private readonly int number;
        private readonly DateTime openTime;

        [DefaultType(typeof(Dictionary<IAdditionalCurrency, decimal>))]
        private readonly IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates;

        private readonly int positionInWaiterOrders;

        private readonly DateTime? prechequeTime;

        [DontSerializeIfDefaultValue]
        private readonly int repeatBillNumber;

        [DefaultType(typeof(RestaurantSection))]
        private readonly IRestaurantSection restaurantSection;

        /// <summary>
        /// Read by CheckInvariants, where CLOSED requires closeInfo, and through Status by
        /// CheckComboInvariants, where DELETED skips the combo rules.
        /// </summary>
        private readonly OrderStatus status;

        private readonly TablesList tables;

        [DefaultType(typeof (User))]
        private readonly IUser waiter;

        [DontSerializeIfDefaultValue]
        private readonly Guid sessionId;

        [DefaultType(typeof (OrderStornoEvent))]
        private readonly IOrderStornoEvent stornoEvent;

        [DontSerializeIfDefaultValue]
        private readonly OrderIdAndNum sourceOrderInfo;

        [DontSerializeIfDefaultValue]
        private readonly OrderIdAndNum groupOrderInfo;

        [DontSerializeIfDefaultValue]
        private readonly OrderIdAndNum childOrderInfo;

        private readonly int initialGuestsAmount;

        /// <summary>
        /// Guid.Empty means no linked reserve; GetDependents looks up a reserve entity only for a
        /// non-empty value.
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly Guid reserveId;

        [DontSerializeIfDefaultValue]
        private readonly bool billInProgress;

        [DontSerializeIfDefaultValue]
        private readonly bool billCancelledWithoutConfirmation;

        [DontSerializeIfDefaultValue]
        private readonly Guid cashRegisterIdPaymentFailed;

        [DontSerializeIfDefaultValue]
        private readonly Guid cashRegisterIdPrepayFailed;

        [DontSerializeIfDefaultValue]
        private readonly bool isShutdownOnClosing;

        [DontSerializeIfDefaultValue]
        private readonly bool needHideOnCashRegister;

        [DontSerializeIfDefaultValue]
        private readonly bool wasPrepayed;

        [DontSerializeIfDefaultValue]
        private readonly decimal deletedNewItemsAmount;

        [DontSerializeIfDefaultValue]
        private readonly decimal deletedNewItemsSum;

        private readonly int nextServeGroupNumber;

        [DefaultType(typeof (Entities.CashServerEntities.OrderType))]
        private readonly IOrderType orderType;

        private readonly string originName;
        private readonly string comment;

        /// <summary>
        /// Built as a new Dictionary in the constructor. Because the field type is the concrete
        /// Dictionary, ExternalData gives callers this same mutable instance.
        /// </summary>
        private readonly Dictionary<string, ExternalDataItem> externalData;

        [DefaultType(typeof (Card51OrderInfo))]
        private readonly ICard51OrderInfo braratroCard51Info;

        [DefaultType(typeof (DelayedDeletionInfo))]
        private readonly IDelayedDeletionInfo delayedDeletionInfo;

        [DontSerializeIfDefaultValue]
        private readonly bool isTopCookingPriority;

        [DontSerializeIfDefaultValue]
        private readonly int cookingPriority;

        [DontSerializeIfDefaultValue]
        private readonly string tabName;

        private readonly bool? isVatIncludedOverride;

        private readonly DateTime? lastChangeTimeByWaiter;

        private readonly PaymentSplitMode paymentSplitMode;

        private readonly string externalNumber;

        [DontSerializeIfDefaultValue]
        private readonly Guid? parentOrderId;

        private readonly ChequeAdditionalInfo chequeAdditionalInfo;

        #region Properties

        public DateTime? PricingTime
        {
            get { return pricingTime; }
        }

        public IOrderCloseInfo CloseInfo
        {
            get { return closeInfo; }
        }

        public VatInvoiceParameters VatInvoiceParameters
        {
            get { return vatInvoiceParameters; }
        }

        public IDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters
        {
            get { return detailedVatInvoiceParameters; }
        }

        public OrderVatInvoiceInfo VatInvoiceInfo
        {
            get { return vatInvoiceInfo; }
        }

        public IDictionary<Guid, OrderVatInvoiceInfo> DetailedVatInvoiceInfo
        {
            get { return detailedVatInvoiceInfo; }
        }

        public IAppliedPriceCategory AppliedPriceCategory
        {
            get { return appliedPriceCategory; }
        }

        public IClientPriceCategory DefaultPriceCategory
        {
            get { return defaultPriceCategory; }
        }

        public IDiscountsContainer Discounts
        {
            get { return discounts; }
        }

        /// <summary>
        /// Returns the stored dictionary itself. readonly on the field fixes only the reference, so
        /// entries changed through this getter change this order's counters.
        /// </summary>
        public IDictionary<Guid, int> PrinterCounters
        {
            get { return printerCounters; }
        }

        public int Number
        {
            get { return number; }
        }

        public DateTime OpenTime
        {
            get { return openTime; }
        }

        public IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates
        {
            get { return fixedCurrencyRates; }
        }

        public int PositionInWaiterOrders
        {
            get { return positionInWaiterOrders; }
        }

        public DateTime? PrechequeTime
        {
            get { return prechequeTime; }
        }

        public int RepeatBillNumber
        {
            get { return repeatBillNumber; }
        }

        public IRestaurantSection RestaurantSection
        {
            get { return restaurantSection; }
        }

        public OrderStatus Status
        {
            get { return status; }
        }

        public TablesList Tables
        {
            get { return tables; }
        }

        public IUser Waiter
        {
            get { return waiter; }
        }

        public Guid SessionId
        {
            get { return sessionId; }
        }

        public IOrderStornoEvent StornoEvent
        {
            get { return stornoEvent; }
        }

        public OrderIdAndNum SourceOrderInfo
        {
            get { return sourceOrderInfo; }
        }

        public OrderIdAndNum GroupOrderInfo
        {
            get { return groupOrderInfo; }
        }

        public OrderIdAndNum ChildOrderInfo
        {
            get { return childOrderInfo; }
        }

        public int InitialGuestsAmount
        {
            get { return initialGuestsAmount; }
        }

        public Guid ReserveId
        {
            get { return reserveId; }
        }

        public bool BillInProgress
        {
            get { return billInProgress; }
        }

        public bool BillCancelledWithoutConfirmation
        {
            get { return billCancelledWithoutConfirmation; }
        }

        public Guid CashRegisterIdPaymentFailed
        {
            get { return cashRegisterIdPaymentFailed; }
        }

        public Guid CashRegisterIdPrepayFailed
        {
            get { return cashRegisterIdPrepayFailed; }
        }

        public bool IsShutdownOnClosing
        {
            get { return isShutdownOnClosing; }
        }

        public bool NeedHideOnCashRegister
        {
            get { return needHideOnCashRegister; }
        }

        public bool WasPrepayed
        {
            get { return wasPrepayed; }
        }

        /// <summary>
        /// Returns the same value as WasPrepayed under a second name.
        /// </summary>
        public bool WasPrepaid
        {
            get { return WasPrepayed; }
        }

        public decimal DeletedNewItemsAmount
        {
            get { return deletedNewItemsAmount; }
        }

        public decimal DeletedNewItemsSum
        {
            get { return deletedNewItemsSum; }
        }

        public int NextServeGroupNumber
        {
            get { return nextServeGroupNumber; }
        }

        public IOrderType OrderType
        {
            get { return orderType; }
        }

        public string OriginName
        {
            get { return originName; }
        }

        public string Comment
        {
            get { return comment; }
        }

        /// <summary>
        /// Информация о внешних данных заказа
        /// </summary>
        public Dictionary<string, ExternalDataItem> ExternalData
        {
            get
            {
                return externalData;
            }
        }

        public ICard51OrderInfo BraratroCard51Info
        {
            get
            {
                return braratroCard51Info;
            }
        }

        public IDelayedDeletionInfo DelayedDeletionInfo
        {
            get
            {
                return delayedDeletionInfo;
            }
        }

        public bool IsTopCookingPriority
        {
            get
            {
                return isTopCookingPriority;
            }
        }

        public int CookingPriority
        {
            get
            {
                return cookingPriority;
            }
        }

        public string TabName
        {
            get
            {
                return tabName;
            }
        }

        public bool? IsVatIncludedOverride
        {
            get
            {
                return isVatIncludedOverride;
            }
        }

        public DateTime? LastChangeTimeByWaiter
        {
            get
            {
                return lastChangeTimeByWaiter;
            }
        }

        public PaymentSplitMode PaymentSplitMode => paymentSplitMode;

        public string ExternalNumber => externalNumber;

        public Guid? ParentOrderId => parentOrderId;

        public ChequeAdditionalInfo ChequeAdditionalInfo => chequeAdditionalInfo;

        #endregion Properties

        #endregion Средняя.Необязательные свойства

        #region Конец.Методы

        /// <summary>
        /// Creates a builder through CreateBuilder on first read and caches it in the builder
        /// field, so later reads return that same instance. The internal setter can replace it;
        /// setting null makes the next read call CreateBuilder again.
        /// </summary>
        [System.Obsolete("Use CreateBuilder()")]
        public IBaseOrderBuilder Builder
        {
            get { return builder ?? (builder = CreateBuilder()); }
            internal set { builder = value; }
        }

        /// <summary>
        /// Each call asks the subclass for a builder; unlike Builder, nothing here caches the
        /// result.
        /// </summary>
        public abstract IBaseOrderBuilder CreateBuilder();
        #region IBaseOrder

        #region ISynchronizedLockable и Ко

        /// <summary>
        /// Both As methods return this instance unchanged, typed for the lock interfaces the class
        /// implements.
        /// </summary>
        public ISynchronizedFrontEntity AsSynchronizedLockable()
        {
            return this;
        }

        public IFriendlyLockable AsFriendlyLockable()
        {
            return this;
        }

        /// <summary>
        /// Chooses the resource string by userName: a null or empty name gives the terminal-only
        /// message with one argument, and any other name gives the message that also names the
        /// user. Subclasses may override this and the three message methods below.
        /// </summary>
        public virtual string GetAlreadyLockedMessage(string terminalName, string userName)
        {
            if (!string.IsNullOrEmpty(userName))
            {
                return string.Format(
                    IxteMex.Localization.Resources.LockServiceLocalResources.OrderLockedOnTerminalByUser, terminalName,
                    userName);
            }
            return string.Format(IxteMex.Localization.Resources.LockServiceLocalResources.OrderLockedOnTerminal,
                terminalName);
        }

        public virtual string GetTooSmallRevisionMessage()
        {
            return IxteMex.Localization.Resources.LockServiceLocalResources.OrderRevisionIsTooSmall;
        }

        public virtual string GetObjectNotFoundMessage()
        {
            return IxteMex.Localization.Resources.LockServiceLocalResources.OrderNotFound;
        }

        public virtual string GetNewObjectIsFoundMessage()
        {
            return IxteMex.Localization.Resources.LockServiceLocalResources.NewOrderIsFound;
        }

        /// <summary>
        /// Yields at most one dependent, the reserve entity found under ReserveId; an empty
        /// ReserveId or a failed lookup yields nothing. Because this is an iterator, the lookup
        /// runs only when the result is enumerated, not when the method is called.
        /// </summary>
        public IEnumerable<ILockable> GetDependents()
        {
            if (ReserveId != Guid.Empty)
            {
                var entity = FrontEntity.Services.FrontEntities.TryGet<IReserveEntity>(ReserveId);
                if (entity != null)
                    yield return entity;
            }
        }
        #endregion ISynchronizedLockable и Ко

        #endregion IBaseOrder

        #region Начало.Стандартные вспомогательные элементы

        /// <summary>
        /// Unlike every other field this one is not readonly, since Builder fills it after
        /// construction; it is marked Transient and only backs that property.
        /// </summary>
        [Transient]
        private IBaseOrderBuilder builder;

        #endregion Начало.Стандартные вспомогательные элементы

        #endregion Конец.Методы
    }
}
