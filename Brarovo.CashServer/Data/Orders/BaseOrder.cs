/*
 * Holds an order as an immutable snapshot that derived order types build through a single
 * protected constructor. The constructor rejects null collections and null elements, then copies
 * every incoming collection so later changes by the caller do not reach the order. Some elements
 * are deep-cloned through Serializer.DeepClone, while others are copied by reference only. It ends
 * by running CheckInvariants, which enforces status, payment, VAT, guest and combo rules and
 * throws InvalidOperationException on the first rule that fails. The class also supplies
 * lock-service messages and reports a linked reserve as a lock dependent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using log4net;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.PriceCategories;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;
using OrderType = Brarovo.CashServer.Data.Entities.CashServerEntities.OrderType;
using ExternalDataItem = Brarovo.CashServer.Services.Data.ExternalDataItem;

namespace Brarovo.CashServer.Data.Orders
{
	/// <summary>
	/// Abstract root order entity; every state field is readonly and set only by the constructor,
	/// and each subclass supplies its own builder through CreateBuilder.
	/// </summary>
	[FrontRootEntity(IsUpgradable = true, IsImmutable = true)]
	public abstract class BaseOrder : SynchronizedFrontEntity, IBaseOrderEntity, IBaseOrder, IFriendlyLockable, ILockableWithDependents
	{
		/// <summary>
		/// Alias of WasPrepayed; both read the same wasPrepayed field.
		/// </summary>
		public bool WasPrepaid => WasPrepayed;

		[Transient] private IBaseOrderBuilder builder;

		[Obsolete("Use CreateBuilder()")]
		public IBaseOrderBuilder Builder
		{
			// Creates the builder lazily on first read through the abstract CreateBuilder and
			// caches it, so later reads return the same instance.
			get => builder ?? (builder = CreateBuilder());
			// The init accessor lets an object initializer supply a builder up front, which skips
			// the lazy CreateBuilder call.
			internal init => builder = value;
		}

		public DateTime? PricingTime => pricingTime;

		public IOrderCloseInfo CloseInfo => closeInfo;

		public VatInvoiceParameters VatInvoiceParameters => vatInvoiceParameters;

		public IDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters => detailedVatInvoiceParameters;

		public OrderVatInvoiceInfo VatInvoiceInfo => vatInvoiceInfo;

		public IDictionary<Guid, OrderVatInvoiceInfo> DetailedVatInvoiceInfo => detailedVatInvoiceInfo;

		public IAppliedPriceCategory AppliedPriceCategory => appliedPriceCategory;

		public IClientPriceCategory DefaultPriceCategory => defaultPriceCategory;

		public IReadOnlyList<IRootOrderItem> Items => items;

		public IDiscountsContainer Discounts => discounts;

		public IReadOnlyList<BaseBonusItem> BonusItems => bonusItems;

		public IReadOnlyList<string> FiscalChequeNumbers => fiscalChequeNumbers;

		/// <summary>
		/// Rebuilt on every access. Entries that do not parse as an integer under invariant culture
		/// are dropped rather than failing. For example, ["12", "A7", "0030", " -4"] yields [12,
		/// 30, -4], because NumberStyles.Integer allows leading zeros, surrounding whitespace and a
		/// leading sign.
		/// </summary>
		public IReadOnlyList<int> FiscalChequeNumbersInt => FiscalChequeNumbers
			.Select(s => new { isParsed = int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var convertedNumber), convertedNumber })
			.Where(x => x.isParsed)
			.Select(x => x.convertedNumber)
			.ToList();

		public IDictionary<Guid, int> PrinterCounters => printerCounters;

		public int Number => number;

		public string FiscalDocumentSign => fiscalDocumentSign;

		public DateTime OpenTime => openTime;

		public IReadOnlyList<IPaymentItem> Payments => payments;

		public IReadOnlyList<IPaymentItem> Donations => donations;

		public IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates => fixedCurrencyRates;

		public IReadOnlyList<IBaseOrderGuest> Guests => guests;

		public int PositionInWaiterOrders => positionInWaiterOrders;

		public DateTime? PrechequeTime => prechequeTime;

		public int RepeatBillNumber => repeatBillNumber;

		public IRestaurantSection RestaurantSection => restaurantSection;

		public OrderStatus Status => status;

		public OrderProcessingStatus? ProcessingStatus => processingStatus;

		public TablesList Tables => tables;

		public IUser Waiter => waiter;

		public Guid SessionId => sessionId;

		public IOrderStornoEvent StornoEvent => stornoEvent;

		public OrderIdAndNum SourceOrderInfo => sourceOrderInfo;

		public OrderIdAndNum GroupOrderInfo => groupOrderInfo;

		public OrderIdAndNum ChildOrderInfo => childOrderInfo;

		public int InitialGuestsAmount => initialGuestsAmount;

		public Guid ReserveId => reserveId;

		public bool BillInProgress => billInProgress;

		public bool BillCancelledAfterFiscalization => billCancelledAfterFiscalization;

		public bool BillCancelledWithoutConfirmation => billCancelledWithoutConfirmation;

		public Guid CashRegisterIdPaymentFailed => cashRegisterIdPaymentFailed;

		public Guid CashRegisterIdPrepayFailed => cashRegisterIdPrepayFailed;

		public bool IsShutdownOnClosing => isShutdownOnClosing;

		public bool NeedHideOnCashRegister => needHideOnCashRegister;

		public bool WasPrepayed => wasPrepayed;

		public decimal DeletedNewItemsAmount => deletedNewItemsAmount;

		public decimal DeletedNewItemsSum => deletedNewItemsSum;

		public int NextServeGroupNumber => nextServeGroupNumber;

		public IOrderType OrderType => orderType;

		public string OriginName => originName;

		public string Comment => comment;

		public IReadOnlyList<IRemovedOrderItem> RemovedOrderItems => removedOrderItems;

		public IReadOnlyList<Guid> CustomerIds => customerIds;

		public IReadOnlyList<IOrderCombo> Combos => combos;

		public Dictionary<string, ExternalDataItem> ExternalData => externalData;

		public ICard51OrderInfo BraratroCard51Info => braratroCard51Info;

		public IDelayedDeletionInfo DelayedDeletionInfo => delayedDeletionInfo;

		public bool IsTopCookingPriority => isTopCookingPriority;
		
		public int CookingPriority => cookingPriority;

		public string TabName => tabName;

		public bool? IsVatIncludedOverride => isVatIncludedOverride;

		public DateTime? LastChangeTimeByWaiter => lastChangeTimeByWaiter;

		public PaymentSplitMode PaymentSplitMode => paymentSplitMode;

		public string ExternalNumber => externalNumber;

		public Guid? ParentOrderId => parentOrderId;

		public ChequeAdditionalInfo ChequeAdditionalInfo => chequeAdditionalInfo;

		public IReadOnlyList<Guid> ExitNoPrintUsers => exitNoPrintUsers;

		public Guid EInvoiceOrganizationId => eInvoiceOrganizationId;

		public abstract IBaseOrderBuilder CreateBuilder();

		/// <summary>
		/// List fields start as Array.Empty, so an instance made by the parameterless constructor
		/// exposes empty lists instead of null.
		/// </summary>
		[DefaultCollectionItemType(typeof(ProductOrderItem))] private readonly IReadOnlyList<IRootOrderItem> items = Array.Empty<IRootOrderItem>();

		[DefaultType(typeof(DiscountsContainer))] private readonly IDiscountsContainer discounts;

		private readonly IReadOnlyList<BaseBonusItem> bonusItems = Array.Empty<BaseBonusItem>();

		/// <summary>
		/// Unlike the list fields, the dictionary fields have no initializer and stay null unless
		/// the full constructor assigns them.
		/// </summary>
		[DefaultType(typeof(Dictionary<Guid, int>))] private readonly IDictionary<Guid, int> printerCounters;
		private readonly int number;

		private readonly IReadOnlyList<string> fiscalChequeNumbers = Array.Empty<string>();

		[DontSerializeIfDefaultValue] private readonly string fiscalDocumentSign;
		private readonly DateTime openTime;

		private readonly IReadOnlyList<IPaymentItem> payments = Array.Empty<IPaymentItem>();

		private readonly IReadOnlyList<IPaymentItem> donations = Array.Empty<IPaymentItem>();

		[DefaultType(typeof(Dictionary<IAdditionalCurrency, decimal>))] private readonly IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates;

		[DefaultCollectionItemType(typeof(BaseOrderGuest))] private readonly IReadOnlyList<IBaseOrderGuest> guests = Array.Empty<IBaseOrderGuest>();

		private readonly int positionInWaiterOrders;
		private readonly DateTime? prechequeTime;
		[DontSerializeIfDefaultValue] private readonly int repeatBillNumber;

		[DefaultType(typeof(RestaurantSection))] private readonly IRestaurantSection restaurantSection;

		private readonly OrderStatus status;

		private readonly OrderProcessingStatus? processingStatus;

		private readonly TablesList tables;

		[DefaultType(typeof(User))] private readonly IUser waiter;

		[DontSerializeIfDefaultValue] private readonly Guid sessionId;

		[DefaultType(typeof(OrderStornoEvent))] private readonly IOrderStornoEvent stornoEvent;

		[DontSerializeIfDefaultValue] private readonly OrderIdAndNum sourceOrderInfo;

		[DontSerializeIfDefaultValue] private readonly OrderIdAndNum groupOrderInfo;

		[DontSerializeIfDefaultValue] private readonly OrderIdAndNum childOrderInfo;
		private readonly int initialGuestsAmount;
		[DontSerializeIfDefaultValue] private readonly Guid reserveId;
		[DontSerializeIfDefaultValue] private readonly bool billInProgress;
		[DontSerializeIfDefaultValue] private readonly bool billCancelledAfterFiscalization;
		[DontSerializeIfDefaultValue] private readonly bool billCancelledWithoutConfirmation;
		[DontSerializeIfDefaultValue] private readonly Guid cashRegisterIdPaymentFailed;
		[DontSerializeIfDefaultValue] private readonly Guid cashRegisterIdPrepayFailed;
		[DontSerializeIfDefaultValue] private readonly bool isShutdownOnClosing;
		[DontSerializeIfDefaultValue] private readonly bool needHideOnCashRegister;
		[DontSerializeIfDefaultValue] private readonly bool wasPrepayed;
		[DontSerializeIfDefaultValue] private readonly decimal deletedNewItemsAmount;
		[DontSerializeIfDefaultValue] private readonly decimal deletedNewItemsSum;
		private readonly int nextServeGroupNumber;

		[DefaultType(typeof(OrderType))] private readonly IOrderType orderType;

		private readonly string originName;

		private readonly string comment;

		[DefaultCollectionItemType(typeof(RemovedOrderItem))] private readonly IReadOnlyList<IRemovedOrderItem> removedOrderItems = Array.Empty<IRemovedOrderItem>();

		private readonly IReadOnlyList<Guid> customerIds = Array.Empty<Guid>();

		[DefaultCollectionItemType(typeof(OrderCombo))] private readonly IReadOnlyList<IOrderCombo> combos = Array.Empty<IOrderCombo>();

		/// <summary>
		/// Filled only by the full constructor, which copies the caller's entries into a new
		/// dictionary; it stays null after the parameterless constructor.
		/// </summary>
		private readonly Dictionary<string, ExternalDataItem> externalData;

		[DefaultType(typeof(Card51OrderInfo))] private readonly ICard51OrderInfo braratroCard51Info;

		[DefaultType(typeof(DelayedDeletionInfo))]
		private readonly IDelayedDeletionInfo delayedDeletionInfo;
		
		[DontSerializeIfDefaultValue] private readonly bool isTopCookingPriority;
		[DontSerializeIfDefaultValue] private readonly int cookingPriority;
		[DontSerializeIfDefaultValue] private readonly string tabName;
		private readonly bool? isVatIncludedOverride;
		private readonly DateTime? lastChangeTimeByWaiter;
		private readonly PaymentSplitMode paymentSplitMode;
		private readonly string externalNumber;
		[DontSerializeIfDefaultValue] private readonly Guid? parentOrderId;
		private readonly ChequeAdditionalInfo chequeAdditionalInfo;

		private readonly IReadOnlyList<Guid> exitNoPrintUsers = Array.Empty<Guid>();

		[DontSerializeIfDefaultValue] private readonly Guid eInvoiceOrganizationId;
		private readonly DateTime? pricingTime;
		
		/// <summary>
		/// Информация о закрытии заказа. Не позволяет присвоить null для сущности в состоянии закрытого заказа.
		/// </summary>
		[DefaultType(typeof(OrderCloseInfo))]
		private readonly IOrderCloseInfo closeInfo;

		/// <summary>
		/// The summary VAT fields and their per-Guid detailed counterparts are mutually exclusive.
		/// CheckInvariants rejects an order where both the summary and the detailed value in a pair
		/// are non-null.
		/// </summary>
		private readonly VatInvoiceParameters vatInvoiceParameters;

		private readonly IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters;

		private readonly OrderVatInvoiceInfo vatInvoiceInfo;

		private readonly IDictionary<Guid, OrderVatInvoiceInfo> detailedVatInvoiceInfo;

		/// <summary>
		/// Both price-category fields are assigned as given and may be null, since the constructor
		/// does not check them.
		/// </summary>
		[DefaultType(typeof(ManuallyAppliedPriceCategory))]
		private readonly IAppliedPriceCategory appliedPriceCategory;

		[DefaultType(typeof(ClientPriceCategory))]
		private readonly IClientPriceCategory defaultPriceCategory;

		/// <summary>
		/// Performs no validation and no CheckInvariants. List fields keep their Array.Empty
		/// defaults, while dictionaries, discounts, tables, restaurantSection and other references
		/// remain null.
		/// </summary>
		protected BaseOrder() { }

		/// <summary>
		/// Validation and copying happen in a fixed order: null checks, then null-element checks,
		/// then field assignment, then CheckInvariants. The invariant checks read the properties,
		/// so they can only run after every field is assigned.
		/// </summary>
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
			IEnumerable<string> fiscalChequeNumbers,
			string fiscalDocumentSign,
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
			OrderProcessingStatus? processingStatus,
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
			bool billCancelledAfterFiscalization,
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
			ChequeAdditionalInfo chequeAdditionalInfo,
			Guid eInvoiceOrganizationId,
			IEnumerable<Guid> exitNoPrintUsers)
			: base(id)
		{
			// Only these collections and references are required. Parameters not listed here, such
			// as closeInfo, waiter, orderType, stornoEvent and the VAT values, may be null.
			if (items == null) throw new ArgumentNullException(nameof(items));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));
			if (bonusItems == null) throw new ArgumentNullException(nameof(bonusItems));
			if (printerCounters == null) throw new ArgumentNullException(nameof(printerCounters));
			if (fiscalChequeNumbers == null) throw new ArgumentNullException(nameof(fiscalChequeNumbers));
			if (payments == null) throw new ArgumentNullException(nameof(payments));
			if (donations == null) throw new ArgumentNullException(nameof(donations));
			if (fixedCurrencyRates == null) throw new ArgumentNullException(nameof(fixedCurrencyRates));
			if (guests == null) throw new ArgumentNullException(nameof(guests));
			if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
			if (tables == null) throw new ArgumentNullException(nameof(tables));
			if (removedOrderItems == null) throw new ArgumentNullException(nameof(removedOrderItems));
			if (customerIds == null) throw new ArgumentNullException(nameof(customerIds));
			if (combos == null) throw new ArgumentNullException(nameof(combos));
			if (externalData == null) throw new ArgumentNullException(nameof(externalData));
			if (braratroCard51Info == null) throw new ArgumentNullException(nameof(braratroCard51Info));
			if (exitNoPrintUsers == null) throw new ArgumentNullException(nameof(exitNoPrintUsers));

			// Rejects null entries in the reference-typed lists. customerIds and exitNoPrintUsers
			// hold Guids and cannot contain null, so they are not checked here.
			if (items.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(items));
			if (bonusItems.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(bonusItems));
			if (fiscalChequeNumbers.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(fiscalChequeNumbers));
			if (payments.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(payments));
			if (donations.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(donations));
			if (guests.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(guests));
			if (removedOrderItems.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(removedOrderItems));
			if (combos.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(combos));

			this.pricingTime = pricingTime;
			this.closeInfo = closeInfo;
			this.vatInvoiceParameters = vatInvoiceParameters;
			// The detailed VAT dictionaries are optional. A null argument stays null, which
			// CheckInvariants relies on for the mutual-exclusion rule; otherwise each value is
			// deep-cloned into a new dictionary.
			this.detailedVatInvoiceParameters = detailedVatInvoiceParameters?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
			this.vatInvoiceInfo = vatInvoiceInfo;
			this.detailedVatInvoiceInfo = detailedVatInvoiceInfo?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
			this.appliedPriceCategory = appliedPriceCategory;
			this.defaultPriceCategory = defaultPriceCategory;
			// Items, removed items, combos, fiscal numbers, customer ids and exit users are copied
			// into new lists that share their elements with the caller.
			this.items = items.ToList();
			// Requires the argument to be a DiscountsContainer, because the cast throws
			// InvalidCastException for any other IDiscountsContainer implementation. The order
			// keeps a cloned container, not the caller's.
			this.discounts = ((DiscountsContainer)discounts).Clone();
			// Bonus items, payments, donations and guests differ from the shared-element lists:
			// each element is deep-cloned, so the order holds its own instances.
			this.bonusItems = bonusItems.Select(Serializer.DeepClone).ToList();
			this.printerCounters = new Dictionary<Guid, int>(printerCounters);
			this.number = number;
			this.fiscalChequeNumbers = fiscalChequeNumbers.ToList();
			this.fiscalDocumentSign = fiscalDocumentSign;
			this.openTime = openTime;
			this.payments = payments.Select(Serializer.DeepClone).ToList();
			this.donations = donations.Select(Serializer.DeepClone).ToList();
			// Printer counters, currency rates and external data are copied into new dictionaries
			// with the same keys and values.
			this.fixedCurrencyRates = fixedCurrencyRates.ToDictionary(p => p.Key, p => p.Value);
			this.guests = guests.Select(Serializer.DeepClone).ToList();
			this.positionInWaiterOrders = positionInWaiterOrders;
			this.prechequeTime = prechequeTime;
			this.repeatBillNumber = repeatBillNumber;
			this.restaurantSection = restaurantSection;
			this.status = status;
			this.processingStatus = processingStatus;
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
			this.billCancelledAfterFiscalization = billCancelledAfterFiscalization;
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
			this.eInvoiceOrganizationId = eInvoiceOrganizationId;
			this.exitNoPrintUsers = exitNoPrintUsers.ToList();
			// Runs last so that every rule sees the fully assigned state; a violation aborts
			// construction with InvalidOperationException.
			CheckInvariants();
		}

		/// <summary>
		/// Protected so subclasses can re-run the same checks. The rules run in sequence and the
		/// first failure throws: a CLOSED order needs CloseInfo, payments must have no duplicates,
		/// and an externally fiscalized payment must also be externally processed. The summary and
		/// detailed VAT values in each pair must not both be set, then the guest count is checked,
		/// and the combo rules run last.
		/// </summary>
		protected void CheckInvariants()
		{
			if (Status == OrderStatus.CLOSED && CloseInfo == null)
			{
				throw new InvalidOperationException($"Order is in {OrderStatus.CLOSED} {nameof(Status)} but {nameof(CloseInfo)} is null.");
			}

			if (Payments.HasDuplicates())
			{
				throw new InvalidOperationException($@"The list of order payment items has duplicates.");
			}

			if (Payments.Any(p => !p.IsProcessedExternally && p.IsFiscalizedExternally))
			{
				throw new InvalidOperationException($@"Fiscalized externally payment must be externally processed.");
			}

			if (VatInvoiceParameters != null && DetailedVatInvoiceParameters != null)
			{
				throw new InvalidOperationException("Order cannot have both VatInvoiceParameters and DetailedVatInvoiceParameters.");
			}

			if (VatInvoiceInfo != null && DetailedVatInvoiceInfo != null)
			{
				throw new InvalidOperationException("Order cannot have both VatInvoiceInfo and DetailedVatInvoiceInfo.");
			}

			// The initial guest amount may exceed the guest list but not fall below it. With 3
			// guests, an initial amount of 3 or 5 passes, while 2 throws.
			if (InitialGuestsAmount < Guests.Count)
			{
				throw new InvalidOperationException($"Estimated guests count {InitialGuestsAmount} is less than guests count {Guests.Count}.");
			}

			CheckComboInvariants();
		}

		/// <summary>
		/// Validates that each combo's member items exist consistently with the combo's rank and
		/// guest. All violations of a rule are gathered into one newline-joined message instead of
		/// stopping at the first.
		/// </summary>
		private void CheckComboInvariants()
		{
			// Deleted orders and orders without combos skip these checks entirely.
			if (Status == OrderStatus.DELETED || Combos.IsEmpty()) return;

			// ToDictionary throws ArgumentException if two items share an Id, so duplicate item
			// ids fail here before any combo rule is applied.
			var itemsById = Items.ToDictionary(i => i.Id);

			// Pairs each combo with the items it references through OrderRootItemsByGroups values.
			// An id with no matching item is dropped silently instead of raising an error.
			var orderItemsWithCombos = Combos
				.SelectMany(combo => combo.OrderRootItemsByGroups.Values.Select(itemId => (combo: combo, item: itemsById.TryGetValue(itemId, out var i) ? i : null)))
				.Where(e => e.item != null)
				.ToList();

			// A combo's OrderRank must be strictly below each of its items' ranks. A combo at rank
			// 5 passes with an item at rank 6 but fails with an item at rank 5 or 4.
			var childrenRanksIsLess = orderItemsWithCombos
				.Where(i => i.combo.OrderRank >= i.item.OrderRank)
				.ToList();

			if (childrenRanksIsLess.Any())
			{
				throw new InvalidOperationException(string.Join(Environment.NewLine, childrenRanksIsLess.Select(
					i => $"Combo ({i.combo.Id}) with OrderRank ({i.combo.OrderRank}) " +
						 $"has orderItem ({i.item.Id}) with lower OrderRank ({i.item.OrderRank})")));
			}

			// Checked only after the rank rule passes, so a pair that breaks both rules is
			// reported only in the rank message. Each member item must belong to the same guest as
			// its combo.
			var childrenGuestMismatch = orderItemsWithCombos
				.Where(i => i.combo.GuestId != i.item.GuestId)
				.ToList();

			if (childrenGuestMismatch.Any())
			{
				throw new InvalidOperationException(string.Join(Environment.NewLine, childrenGuestMismatch.Select(
					i => $"Combo ({i.combo.Id}) for GuestId ({i.combo.GuestId}) " +
						 $"has orderItem ({i.item.Id}) for GuestId ({i.item.GuestId})")));
			}
		}

		/// <summary>
		/// Both As* methods return the order itself, typed as the requested lock interface.
		/// </summary>
		public ISynchronizedFrontEntity AsSynchronizedLockable() => this;

		public IFriendlyLockable AsFriendlyLockable() => this;

		/// <summary>
		/// Uses the terminal-and-user message when a user name is present; a null or empty user
		/// name falls back to the terminal-only message.
		/// </summary>
		public virtual string GetAlreadyLockedMessage(string terminalName, string userName) =>
			!string.IsNullOrEmpty(userName) ?
				string.Format(LockServiceLocalResources.OrderLockedOnTerminalByUser, terminalName, userName) :
				string.Format(LockServiceLocalResources.OrderLockedOnTerminal, terminalName);

		public virtual string GetTooSmallRevisionMessage() => LockServiceLocalResources.OrderRevisionIsTooSmall;

		public virtual string GetObjectNotFoundMessage() => LockServiceLocalResources.OrderNotFound;

		public virtual string GetNewObjectIsFoundMessage() => LockServiceLocalResources.NewOrderIsFound;

		/// <summary>
		/// Iterator, so the reserve lookup runs only when the sequence is enumerated. It yields at
		/// most one item, the reserve entity. Nothing is yielded when ReserveId is Guid.Empty or
		/// the lookup returns null.
		/// </summary>
		public IEnumerable<ILockable> GetDependents()
		{
			if (ReserveId != Guid.Empty)
			{
				var reserve = FrontEntity.Services.FrontEntities.TryGet<IReserveEntity>(ReserveId);
				if (reserve != null) yield return reserve;
			}
		}
	}
}
