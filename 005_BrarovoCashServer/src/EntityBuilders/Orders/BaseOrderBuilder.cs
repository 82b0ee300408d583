/*
 * Keeps an editable, in-memory copy of an order that can be loaded from an order entity, changed
 * through properties and lists, and turned back into an entity. Each setter that has a guard
 * stores a new value only when it differs from the current one, then calls the abstract
 * Invalidate, so the subclass is told of every real change. The second constructor and Update copy
 * an entity's state straight into the fields, which skips the setters and their checks. Nested
 * item, combo and Card51 builders are created through the data factory with this builder as their
 * parent. Clone goes through ToBaseOrder and CreateBuilder to produce a copy under a new id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.DiscountSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Utility;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    /// <summary>
    /// Base for the order builders. Subclasses supply ToBaseOrder, which turns the builder back
    /// into an entity, and Invalidate, which the setters call after every stored change.
    /// </summary>
    internal abstract class BaseOrderBuilder : IBaseOrderBuilder
    {
        /// <summary>
        /// Set only by the constructors and never changed afterwards. Update does not touch it, and
        /// Clone gives the copy its new id by changing the entity, not this builder.
        /// </summary>
        private readonly Guid id;
        public Guid Id
        {
            get { return id; }
        }

        private DateTime? pricingTime;
        /// <summary>
        /// Uses lifted nullable equality, so assigning null when the value is already null changes
        /// nothing and does not call Invalidate.
        /// </summary>
        public DateTime? PricingTime
        {
            get { return pricingTime; }
            set
            {
                // Most setters below follow this pattern. Returning early on an equal value means
                // Invalidate runs only for real changes, and the field is stored before Invalidate
                // so the subclass sees the new value.
                if (pricingTime == value)
                    return;
                pricingTime = value;
                Invalidate();
            }
        }
		
		private IOrderCloseInfo closeInfo;
		public IOrderCloseInfo CloseInfo
		{
			get { return closeInfo; }
			set
			{
				// Compares by reference, not by content. Assigning a different instance with equal
				// contents still replaces the field and calls Invalidate.
				if (ReferenceEquals(closeInfo, value)) return;
				closeInfo = value;
				Invalidate();
			}
		}
		
        private VatInvoiceParameters vatInvoiceParameters;
		public VatInvoiceParameters VatInvoiceParameters
		{
			get { return vatInvoiceParameters; }
			set
			{
				if (ReferenceEquals(vatInvoiceParameters, value)) return;
				vatInvoiceParameters = value;
				Invalidate();
			}
		}
        
        /// <summary>
        /// On load, each value in this dictionary is deep-cloned per key and a null dictionary
        /// stays null. The setter, by contrast, keeps the caller's dictionary by reference.
        /// </summary>
        private IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters;
		public IDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters
		{
			get { return detailedVatInvoiceParameters; }
			set
			{
				if (ReferenceEquals(detailedVatInvoiceParameters, value)) return;
				detailedVatInvoiceParameters = value;
				Invalidate();
			}
		}

		private OrderVatInvoiceInfo vatInvoiceInfo;
		public OrderVatInvoiceInfo VatInvoiceInfo
		{
			get { return vatInvoiceInfo; }
			set
			{
				if (ReferenceEquals(vatInvoiceInfo, value)) return;
				vatInvoiceInfo = value;
				Invalidate();
			}
		}
		
		private IDictionary<Guid, OrderVatInvoiceInfo> detailedVatInvoiceInfo;
		public IDictionary<Guid, OrderVatInvoiceInfo> DetailedVatInvoiceInfo
		{
			get { return detailedVatInvoiceInfo; }
			set
			{
				if (ReferenceEquals(detailedVatInvoiceInfo, value)) return;
				detailedVatInvoiceInfo = value;
				Invalidate();
			}
		}

		private IAppliedPriceCategory appliedPriceCategory;
		public IAppliedPriceCategory AppliedPriceCategory
		{
			get { return appliedPriceCategory; }
			set
			{
				if (ReferenceEquals(appliedPriceCategory, value)) return;
				appliedPriceCategory = value;
				Invalidate();
			}
		}
		
		private IClientPriceCategory defaultPriceCategory;
		public IClientPriceCategory DefaultPriceCategory
		{
			get { return defaultPriceCategory; }
			set
			{
				if (ReferenceEquals(defaultPriceCategory, value)) return;
				defaultPriceCategory = value;
				Invalidate();
			}
		}

        /// <summary>
        /// The Guid constructor never assigns this, so it stays null until it is set or loaded.
        /// Loading from an entity stores a clone of the entity's container.
        /// </summary>
        private IDiscountsContainer discounts;
        public IDiscountsContainer Discounts
        {
            get { return discounts; }
            set
            {
                if (ReferenceEquals(discounts, value)) return;
                discounts = value;
                Invalidate();
            }
        }

        /// <summary>
        /// On load this becomes a new dictionary built from the entity's counters, so adding or
        /// changing counters here does not touch the entity's dictionary.
        /// </summary>
        private IDictionary<Guid, int> printerCounters;
        public IDictionary<Guid, int> PrinterCounters
        {
            get { return printerCounters; }
            set
            {
                if (ReferenceEquals(printerCounters, value)) return;
                printerCounters = value;
                Invalidate();
            }
        }

        private int number;
        public int Number
        {
            get { return number; }
            set
            {
                if (number == value) return;
                number = value;
                Invalidate();
            }
        }

        private DateTime openTime;
        public DateTime OpenTime
        {
            get { return openTime; }
            set
            {
                if (openTime == value) return;
                openTime = value;
                Invalidate();
            }
        }

        /// <summary>
        /// On load the dictionary is rebuilt with ToDictionary. The key and value objects are
        /// shared with the entity, but the dictionary object itself is not.
        /// </summary>
        private IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates;
        public IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates
        {
            get { return fixedCurrencyRates; }
            set
            {
                if (ReferenceEquals(fixedCurrencyRates, value)) return;
                fixedCurrencyRates = value;
                Invalidate();
            }
        }

        /// <summary>
        /// There is no setter. Update refills this same list instance through Set, so references
        /// taken from Items stay valid across an Update. Only the entity constructor builds a fresh
        /// list.
        /// </summary>
        private NotifyChangesList<IRootOrderItemBuilder> items;
        public IList<IRootOrderItemBuilder> Items
        {
            get { return items; }
        }

        private NotifyChangesList<BaseBonusItem> bonusItems;
        public IList<BaseBonusItem> BonusItems
        {
            get { return bonusItems; }
        }

        private NotifyChangesList<int> fiscalChequeNumbers;
        public IList<int> FiscalChequeNumbers
        {
            get { return fiscalChequeNumbers; }
        }

        private int positionInWaiterOrders;
        public int PositionInWaiterOrders
        {
            get { return positionInWaiterOrders; }
            set
            {
                if (positionInWaiterOrders == value) return;
                positionInWaiterOrders = value;
                Invalidate();
            }
        }

        private DateTime? prechequeTime;
        public DateTime? PrechequeTime
        {
            get { return prechequeTime; }
            set
            {
                if (prechequeTime == value) return;
                prechequeTime = value;
                Invalidate();
            }
        }

        private int repeatBillNumber;
        public int RepeatBillNumber
        {
            get { return repeatBillNumber; }
            set
            {
                if (repeatBillNumber == value) return;
                repeatBillNumber = value;
                Invalidate();
            }
        }

        private IRestaurantSection restaurantSection;
        public IRestaurantSection RestaurantSection
        {
            get { return restaurantSection; }
            set
            {
                if (ReferenceEquals(restaurantSection, value)) return;
                restaurantSection = value;
                Invalidate();
            }
        }

        private OrderStatus status;
        public OrderStatus Status
        {
            get { return status; }
            set
            {
                if (status == value) return;
                status = value;
                Invalidate();
            }
        }

        private TablesList tables;
        public TablesList Tables
        {
            get { return tables; }
            set
            {
                // Uses the == of TablesList, whatever that type defines it to be, rather than
                // ReferenceEquals as the other reference-typed properties do.
                if (tables == value) return;
                tables = value;
                Invalidate();
            }
        }

        private NotifyChangesList<IPaymentItem> payments;
        public IList<IPaymentItem> Payments
        {
            get { return payments; }
        }

        private NotifyChangesList<IPaymentItem> donations;
        public IList<IPaymentItem> Donations
        {
            get { return donations; }
        }

        private NotifyChangesList<IBaseOrderGuest> guests;
        public IList<IBaseOrderGuest> Guests
        {
            get { return guests; }
        }

        private NotifyChangesList<IRemovedOrderItem> removedOrderItems;
        public IList<IRemovedOrderItem> RemovedOrderItems
        {
            get { return removedOrderItems; }
        }

        private NotifyChangesList<Guid> customerIds;
        public IList<Guid> CustomerIds
        {
            get { return customerIds; }
        }

        private IUser waiter;
        public IUser Waiter
        {
            get
            {
                return waiter;
            }
            set
            {
                if (ReferenceEquals(waiter, value)) return;
                waiter = value;
                Invalidate();
            }
        }

        private Guid sessionId;

        public Guid SessionId
        {
            get { return sessionId; }
            set
            {
                if (sessionId == value) return;
                sessionId = value;
                Invalidate();
            }
        }

        private IOrderStornoEvent stornoEvent;
        public IOrderStornoEvent StornoEvent
        {
            get { return stornoEvent; }
            set
            {
                if (ReferenceEquals(stornoEvent, value)) return;
                stornoEvent = value;
                Invalidate();
            }
        }

        private OrderIdAndNum sourceOrderInfo;
        public OrderIdAndNum SourceOrderInfo
        {
            get { return sourceOrderInfo; }
            set
            {
                // Compared with the == of OrderIdAndNum. GroupOrderInfo and ChildOrderInfo below
                // use the same check.
                if (sourceOrderInfo == value) return;
                sourceOrderInfo = value;
                Invalidate();
            }
        }

        private OrderIdAndNum groupOrderInfo;
        public OrderIdAndNum GroupOrderInfo
        {
            get { return groupOrderInfo; }
            set
            {
                if (groupOrderInfo == value) return;
                groupOrderInfo = value;
                Invalidate();
            }
        }
        private OrderIdAndNum childOrderInfo;
        public OrderIdAndNum ChildOrderInfo
        {
            get { return childOrderInfo; }
            set
            {
                if (childOrderInfo == value) return;
                childOrderInfo = value;
                Invalidate();
            }
        }

        private int initialGuestsAmount;
        public int InitialGuestsAmount
        {
            get { return initialGuestsAmount; }
            set
            {
                if (initialGuestsAmount == value) return;
                initialGuestsAmount = value;
                Invalidate();
            }
        }

        private Guid reserveId;
        public Guid ReserveId
        {
            get { return reserveId; }
            set
            {
                if (reserveId == value) return;
                reserveId = value;
                Invalidate();
            }
        }

        private bool billInProgress;
        public bool BillInProgress
        {
            get { return billInProgress; }
            set
            {
                if (billInProgress == value) return;
                billInProgress = value;
                Invalidate();
            }
        }

        private bool billCancelledWithoutConfirmation;
        public bool BillCancelledWithoutConfirmation
        {
            get { return billCancelledWithoutConfirmation; }
            set
            {
                if (billCancelledWithoutConfirmation == value) return;
                billCancelledWithoutConfirmation = value;
                Invalidate();
            }
        }

        private Guid cashRegisterIdPaymentFailed;
        public Guid CashRegisterIdPaymentFailed
        {
            get { return cashRegisterIdPaymentFailed; }
            set
            {
                if (cashRegisterIdPaymentFailed == value) return;
                cashRegisterIdPaymentFailed = value;
                Invalidate();
            }
        }

        private Guid cashRegisterIdPrepayFailed;
        public Guid CashRegisterIdPrepayFailed
        {
            get { return cashRegisterIdPrepayFailed; }
            set
            {
                if (cashRegisterIdPrepayFailed == value) return;
                cashRegisterIdPrepayFailed = value;
                Invalidate();
            }
        }

        private bool isShutdownOnClosing;
        public bool IsShutdownOnClosing
        {
            get { return isShutdownOnClosing; }
            set
            {
                if (isShutdownOnClosing == value) return;
                isShutdownOnClosing = value;
                Invalidate();
            }
        }

        private bool needHideOnCashRegister;
        public bool NeedHideOnCashRegister
        {
            get { return needHideOnCashRegister; }
            set
            {
                if (needHideOnCashRegister == value) return;
                needHideOnCashRegister = value;
                Invalidate();
            }
        }

        private bool wasPrepayed;
        public bool WasPrepayed
        {
            get { return wasPrepayed; }
            set
            {
                if (wasPrepayed == value) return;
                wasPrepayed = value;
                Invalidate();
            }
        }

        private decimal deletedNewItemsAmount;
        public decimal DeletedNewItemsAmount
        {
            get { return deletedNewItemsAmount; }
            set
            {
                if (deletedNewItemsAmount == value) return;
                deletedNewItemsAmount = value;
                Invalidate();
            }
        }

        private decimal deletedNewItemsSum;
        public decimal DeletedNewItemsSum
        {
            get { return deletedNewItemsSum; }
            set
            {
                if (deletedNewItemsSum == value) return;
                deletedNewItemsSum = value;
                Invalidate();
            }
        }

        private int nextServeGroupNumber;
        public int NextServeGroupNumber
        {
            get { return nextServeGroupNumber; }
            set
            {
                if (nextServeGroupNumber == value) return;
                nextServeGroupNumber = value;
                Invalidate();
            }
        }

        private IOrderType orderType;
        public IOrderType OrderType
        {
            get { return orderType; }
            set
            {
                if (ReferenceEquals(orderType, value)) return;
                orderType = value;
                Invalidate();
            }
        }

        private string originName;
        public string OriginName
        {
            get { return originName; }
            set
            {
                // The validation runs before the equality check, so a bad value or a second
                // assignment throws even if it matches the stored one.
                CheckOriginName(value);
                if (originName == value) return;
                originName = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Allows only a single assignment of a non-blank name. For example, " " throws
        /// ArgumentOutOfRangeException, and a 21-character name does too.
        /// </summary>
        private void CheckOriginName(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentOutOfRangeException("value", value, "value is whitespace string.");

            // The limit is hard-coded as 20 here, while the message names a constant.
            if (value.Length > 20)
                throw new ArgumentOutOfRangeException("value", value, "newOriginName length greater than CommonConstants.MaxOrderOriginNameLength.");

            // Once a name is stored, any further set throws, including setting the same name
            // again. A name loaded by the entity constructor or by Update counts as stored, so a
            // later set throws as well.
            if (originName != null)
                throw new InvalidOperationException("Origin name already set.");
        }

        private string comment;
        public string Comment
        {
            get { return comment; }
            set
            {
                // Null passes the check and clears the comment. A 256-character string throws
                // before anything is stored.
                CheckComment(value);

                if (comment == value) return;
                comment = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Checks only the upper bound of 255 characters, so empty and whitespace comments are
        /// accepted. The exception reports "comment" as the parameter name.
        /// </summary>
        private void CheckComment(string value)
        {
            if (value != null && value.Length > 255)
                throw new ArgumentException(string.Format("Maximum allowed order comment length is {0}, but length of “{1}” is {2}.",
                    255, value, value.Length), "comment");
        }

        /// <summary>
        /// On load this is rebuilt with ToDictionary, which keeps the key comparer as the default
        /// rather than copying the entity's comparer. The ExternalDataItem values are shared.
        /// </summary>
        private Dictionary<string, ExternalDataItem> externalData;
        public Dictionary<string, ExternalDataItem> ExternalData
        {
            get { return externalData; }
            set
            {
                if (ReferenceEquals(externalData, value)) return;
                externalData = value;
                Invalidate();
            }
        }

        private ICard51OrderInfoBuilder braratroCard51Info;
        public ICard51OrderInfoBuilder BraratroCard51Info
        {
            get { return braratroCard51Info; }
            set
            {
                if (ReferenceEquals(braratroCard51Info, value)) return;
                braratroCard51Info = value;
                // A new non-null Card51 builder is attached to this order through its Parent
                // before Invalidate runs. Null is stored as it is.
                if (braratroCard51Info != null)
                {
                    braratroCard51Info.Parent = this;
                }
                Invalidate();
            }
        }

        private IDelayedDeletionInfo delayedDeletionInfo;
        public IDelayedDeletionInfo DelayedDeletionInfo
        {
            get { return delayedDeletionInfo; }
            set
            {
                if (ReferenceEquals(delayedDeletionInfo, value)) return;
                delayedDeletionInfo = value;
                Invalidate();
            }
        }

        private NotifyChangesList<IOrderComboBuilder> combos;
        public IList<IOrderComboBuilder> Combos
        {
            get
            {
                return combos;
            }
        }

        private bool isTopCookingPriority;
        public bool IsTopCookingPriority
        {
            get { return isTopCookingPriority; }
            set
            {
                if (isTopCookingPriority == value) return;
                isTopCookingPriority = value;
                Invalidate();
            }
        }

        private int cookingPriority;
        public int CookingPriority
        {
            get { return cookingPriority; }
            set
            {
                if (cookingPriority == value) return;
                cookingPriority = value;
                Invalidate();
            }
        }

        private string tabName;
        public string TabName
        {
            get { return tabName; }
            set
            {
                if (tabName == value) return;
                tabName = value;
                Invalidate();
            }
        }

        private bool? isVatIncludedOverride;
        public bool? IsVatIncludedOverride
        {
            get { return isVatIncludedOverride; }
            set
            {
                if (isVatIncludedOverride == value) return;
                isVatIncludedOverride = value;
                Invalidate();
            }
        }

        private DateTime? lastChangeTimeByWaiter;
        public DateTime? LastChangeTimeByWaiter
        {
            get { return lastChangeTimeByWaiter; }
            set
            {
                if (lastChangeTimeByWaiter == value) return;
                lastChangeTimeByWaiter = value;
                Invalidate();
            }
        }
        private PaymentSplitMode paymentSplitMode;
        public PaymentSplitMode PaymentSplitMode
        {
            get { return paymentSplitMode; }
            set
            {
                if (paymentSplitMode == value) return;
                paymentSplitMode = value;
                Invalidate();
            }
        }

        private string externalNumber;
        public string ExternalNumber
        {
            get { return externalNumber; }
            set
            {
                if (externalNumber == value) return;
                externalNumber = value;
                Invalidate();
            }
        }

        private Guid? parentOrderId;
        public Guid? ParentOrderId
        {
            get { return parentOrderId; }
            set
            {
                if (parentOrderId == value) return;
                parentOrderId = value;
                Invalidate();
            }
        }

        private ChequeAdditionalInfo chequeAdditionalInfo;
        public ChequeAdditionalInfo ChequeAdditionalInfo
        {
            get
            {
                return chequeAdditionalInfo;
            }
            set
            {
                if (ReferenceEquals(chequeAdditionalInfo, value)) return;
                chequeAdditionalInfo = value;
                Invalidate();
            }
        }

        /// <summary>
        /// An auto-property, so changing it does not call Invalidate.
        /// </summary>
        public IEntityBuilder Parent { get; set; }

        /// <summary>
        /// Creates an empty order. It builds the dictionaries, the Card51 builder and the
        /// change-aware lists, each list given this builder. Discounts, the two detailed VAT
        /// dictionaries and all other reference fields stay null, and the value fields keep their
        /// defaults.
        /// </summary>
        public BaseOrderBuilder(Guid id)
        {
            this.id = id;

            this.printerCounters = new Dictionary<Guid, int>();
            this.fixedCurrencyRates = new Dictionary<IAdditionalCurrency, decimal>();
            this.externalData = new Dictionary<string, ExternalDataItem>();
            this.braratroCard51Info = new Card51OrderInfoBuilder();
            // Parent is set here directly because the field is assigned without going through the
            // BraratroCard51Info setter.
            this.braratroCard51Info.Parent = this;
            this.items = new NotifyChangesList<IRootOrderItemBuilder>(this);
            this.bonusItems = new NotifyChangesList<BaseBonusItem>(this);
            this.fiscalChequeNumbers = new NotifyChangesList<int>(this);
            this.payments = new NotifyChangesList<IPaymentItem>(this);
		    this.donations = new NotifyChangesList<IPaymentItem>(this);
		    this.guests = new NotifyChangesList<IBaseOrderGuest>(this);
            this.removedOrderItems = new NotifyChangesList<IRemovedOrderItem>(this);
            this.customerIds = new NotifyChangesList<Guid>(this);
            this.combos = new NotifyChangesList<IOrderComboBuilder>(this);
        }
        /// <summary>
        /// Copies the state of an existing entity. Scalars and plain references are assigned as
        /// they are, while nested builders, dictionaries and most lists are rebuilt so that later
        /// edits here do not change the entity's own collections.
        /// </summary>
        public BaseOrderBuilder(IBaseOrderEntity baseOrder)
        {
            if (baseOrder == null) 
                throw new ArgumentNullException("baseOrder");

            // Fields are assigned directly, so Invalidate is not called during construction and
            // CheckOriginName and CheckComment are not applied to the loaded values.
            id = baseOrder.Id;
            pricingTime = baseOrder.PricingTime;
            closeInfo = baseOrder.CloseInfo;
            // Unlike the detailed VAT dictionaries below, this object and VatInvoiceInfo are kept
            // by reference, not deep-cloned.
            vatInvoiceParameters = baseOrder.VatInvoiceParameters;
            vatInvoiceInfo = baseOrder.VatInvoiceInfo;
            appliedPriceCategory = baseOrder.AppliedPriceCategory;
            defaultPriceCategory = baseOrder.DefaultPriceCategory;
            number = baseOrder.Number;
            openTime = baseOrder.OpenTime;
            positionInWaiterOrders = baseOrder.PositionInWaiterOrders;
            prechequeTime = baseOrder.PrechequeTime;
            repeatBillNumber = baseOrder.RepeatBillNumber;
            restaurantSection = baseOrder.RestaurantSection;
            status = baseOrder.Status;
            tables = baseOrder.Tables;
            waiter = baseOrder.Waiter;
            sessionId = baseOrder.SessionId;
            stornoEvent = baseOrder.StornoEvent;
            sourceOrderInfo = baseOrder.SourceOrderInfo;
            groupOrderInfo = baseOrder.GroupOrderInfo;
            childOrderInfo = baseOrder.ChildOrderInfo;
            initialGuestsAmount = baseOrder.InitialGuestsAmount;
            reserveId = baseOrder.ReserveId;
            billInProgress = baseOrder.BillInProgress;
            billCancelledWithoutConfirmation = baseOrder.BillCancelledWithoutConfirmation;
            cashRegisterIdPaymentFailed = baseOrder.CashRegisterIdPaymentFailed;
            cashRegisterIdPrepayFailed = baseOrder.CashRegisterIdPrepayFailed;
            isShutdownOnClosing = baseOrder.IsShutdownOnClosing;
            needHideOnCashRegister = baseOrder.NeedHideOnCashRegister;
            wasPrepayed = baseOrder.WasPrepayed;
            deletedNewItemsAmount = baseOrder.DeletedNewItemsAmount;
            deletedNewItemsSum = baseOrder.DeletedNewItemsSum;
            nextServeGroupNumber = baseOrder.NextServeGroupNumber;
            orderType = baseOrder.OrderType;
            originName = baseOrder.OriginName;
            comment = baseOrder.Comment;
            delayedDeletionInfo = baseOrder.DelayedDeletionInfo;
            isTopCookingPriority = baseOrder.IsTopCookingPriority;
            cookingPriority = baseOrder.CookingPriority;
            tabName = baseOrder.TabName;
            isVatIncludedOverride = baseOrder.IsVatIncludedOverride;
            lastChangeTimeByWaiter = baseOrder.LastChangeTimeByWaiter;
            paymentSplitMode = baseOrder.PaymentSplitMode;
            externalNumber = baseOrder.ExternalNumber;
            parentOrderId = baseOrder.ParentOrderId;
            chequeAdditionalInfo = baseOrder.ChequeAdditionalInfo;

            // Each nested entity is wrapped in a new builder created by the data factory with this
            // order as parent. Items and combos are built from the entity's lists in their
            // original order.
            braratroCard51Info = ServiceFactory.Instance.DataFactory.CreateBuilder(baseOrder.BraratroCard51Info, this);
            // These three lists take the entity's elements as they are, without DeepClone, unlike
            // bonus items, payments, donations and guests further down.
            fiscalChequeNumbers = new NotifyChangesList<int>(this, baseOrder.FiscalChequeNumbers);
            removedOrderItems = new NotifyChangesList<IRemovedOrderItem>(this, baseOrder.RemovedOrderItems);
            customerIds = new NotifyChangesList<Guid>(this, baseOrder.CustomerIds);
            items = new NotifyChangesList<IRootOrderItemBuilder>(this, baseOrder.Items.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));
            combos = new NotifyChangesList<IOrderComboBuilder>(this, baseOrder.Combos.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));

            // The null-conditional keeps a missing dictionary as null. Each present value is
            // deep-cloned through the serializer, so VAT parameters edited here do not change the
            // entity's.
            detailedVatInvoiceParameters = baseOrder.DetailedVatInvoiceParameters?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
            detailedVatInvoiceInfo = baseOrder.DetailedVatInvoiceInfo?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
            // The cast requires the entity's Discounts to be a DiscountsContainer. Any other
            // implementation throws InvalidCastException, and a null container throws
            // NullReferenceException on the Clone call.
            discounts = ((DiscountsContainer)baseOrder.Discounts).Clone();
            // These three copies have no null guard. A null PrinterCounters, FixedCurrencyRates or
            // ExternalData on the entity throws ArgumentNullException.
            printerCounters = new Dictionary<Guid, int>(baseOrder.PrinterCounters);
            fixedCurrencyRates = baseOrder.FixedCurrencyRates.ToDictionary(p => p.Key, p => p.Value);
            externalData = baseOrder.ExternalData.ToDictionary(p => p.Key, p => p.Value);
            // Each element is deep-cloned through the serializer, so these four lists hold copies
            // of the entity's elements.
            bonusItems = new NotifyChangesList<BaseBonusItem>(this, baseOrder.BonusItems.Select(Serializer.DeepClone));
            payments = new NotifyChangesList<IPaymentItem>(this, baseOrder.Payments.Select(Serializer.DeepClone));
            donations = new NotifyChangesList<IPaymentItem>(this, baseOrder.Donations.Select(Serializer.DeepClone));
            guests = new NotifyChangesList<IBaseOrderGuest>(this, baseOrder.Guests.Select(Serializer.DeepClone));
        }

        /// <summary>
        /// Reloads this builder from an entity while keeping the id and the list instances. Scalars
        /// are reassigned directly without Invalidate, and the lists are refilled in place, so
        /// holders of Items, Payments and the others see the new contents.
        /// </summary>
        public virtual void Update(IBaseOrderEntity baseOrder)
        {
            if (baseOrder == null) 
                throw new ArgumentNullException("baseOrder");

            // The Card51 builder is replaced with a new object, while items and combos keep their
            // list instances and only get new builders as contents.
            braratroCard51Info = ServiceFactory.Instance.DataFactory.CreateBuilder(baseOrder.BraratroCard51Info, this);
            items.Set(baseOrder.Items.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));
            combos.Set(baseOrder.Combos.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));

            // The same direct field assignments as in the entity constructor. CheckOriginName is
            // bypassed here too, so Update can replace an origin name that a setter could not
            // change.
            pricingTime = baseOrder.PricingTime;
            closeInfo = baseOrder.CloseInfo;
            vatInvoiceParameters = baseOrder.VatInvoiceParameters;
            vatInvoiceInfo = baseOrder.VatInvoiceInfo;
            appliedPriceCategory = baseOrder.AppliedPriceCategory;
            defaultPriceCategory = baseOrder.DefaultPriceCategory;
            number = baseOrder.Number;
            openTime = baseOrder.OpenTime;
            positionInWaiterOrders = baseOrder.PositionInWaiterOrders;
            prechequeTime = baseOrder.PrechequeTime;
            repeatBillNumber = baseOrder.RepeatBillNumber;
            restaurantSection = baseOrder.RestaurantSection;
            status = baseOrder.Status;
            tables = baseOrder.Tables;
            waiter = baseOrder.Waiter;
            sessionId = baseOrder.SessionId;
            stornoEvent = baseOrder.StornoEvent;
            sourceOrderInfo = baseOrder.SourceOrderInfo;
            groupOrderInfo = baseOrder.GroupOrderInfo;
            childOrderInfo = baseOrder.ChildOrderInfo;
            initialGuestsAmount = baseOrder.InitialGuestsAmount;
            reserveId = baseOrder.ReserveId;
            billInProgress = baseOrder.BillInProgress;
            billCancelledWithoutConfirmation = baseOrder.BillCancelledWithoutConfirmation;
            cashRegisterIdPaymentFailed = baseOrder.CashRegisterIdPaymentFailed;
            cashRegisterIdPrepayFailed = baseOrder.CashRegisterIdPrepayFailed;
            isShutdownOnClosing = baseOrder.IsShutdownOnClosing;
            needHideOnCashRegister = baseOrder.NeedHideOnCashRegister;
            wasPrepayed = baseOrder.WasPrepayed;
            deletedNewItemsAmount = baseOrder.DeletedNewItemsAmount;
            deletedNewItemsSum = baseOrder.DeletedNewItemsSum;
            nextServeGroupNumber = baseOrder.NextServeGroupNumber;
            orderType = baseOrder.OrderType;
            originName = baseOrder.OriginName;
            comment = baseOrder.Comment;
            delayedDeletionInfo = baseOrder.DelayedDeletionInfo;
            isTopCookingPriority = baseOrder.IsTopCookingPriority;
            cookingPriority = baseOrder.CookingPriority;
            tabName = baseOrder.TabName;
            isVatIncludedOverride = baseOrder.IsVatIncludedOverride;
            lastChangeTimeByWaiter = baseOrder.LastChangeTimeByWaiter;
            paymentSplitMode = baseOrder.PaymentSplitMode;
            externalNumber = baseOrder.ExternalNumber;
            parentOrderId = baseOrder.ParentOrderId;
            chequeAdditionalInfo = baseOrder.ChequeAdditionalInfo;
            
            // These lists are refilled from the entity's elements with Set rather than recreated.
            fiscalChequeNumbers.Set(baseOrder.FiscalChequeNumbers);
            removedOrderItems.Set(baseOrder.RemovedOrderItems);
            customerIds.Set(baseOrder.CustomerIds);

            // The dictionaries, unlike the lists, are replaced with new instances, so references
            // to the old dictionaries no longer reflect this builder.
            detailedVatInvoiceParameters = baseOrder.DetailedVatInvoiceParameters?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
            detailedVatInvoiceInfo = baseOrder.DetailedVatInvoiceInfo?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
            discounts = ((DiscountsContainer)baseOrder.Discounts).Clone();
            printerCounters = new Dictionary<Guid, int>(baseOrder.PrinterCounters);
            fixedCurrencyRates = baseOrder.FixedCurrencyRates.ToDictionary(p => p.Key, p => p.Value);
            externalData = baseOrder.ExternalData.ToDictionary(p => p.Key, p => p.Value);
            // Here the entity's elements go to the list's Update without Serializer.DeepClone,
            // while the entity constructor deep-clones them before filling these lists.
            bonusItems.Update(baseOrder.BonusItems);
            payments.Update(baseOrder.Payments);
            donations.Update(baseOrder.Donations);
            guests.Update(baseOrder.Guests);
        }

        /// <summary>
        /// The read-only IBaseOrder view returns the same list instances as the editable
        /// properties, so the NotifyChangesList fields must implement both IList and IReadOnlyList.
        /// Changes made through Items appear here right away.
        /// </summary>
        IReadOnlyList<IRemovedOrderItem> IBaseOrder.RemovedOrderItems { get { return removedOrderItems; } }
        IReadOnlyList<IOrderCombo> IBaseOrder.Combos { get { return combos; } }
        IReadOnlyList<IRootOrderItem> IBaseOrder.Items { get { return items; } }
        IReadOnlyList<BaseBonusItem> IBaseOrder.BonusItems { get { return bonusItems; } }
        IReadOnlyList<IPaymentItem> IBaseOrder.Payments { get { return payments; } }
        IReadOnlyList<int> IBaseOrder.FiscalChequeNumbers { get { return fiscalChequeNumbers; } }
        IReadOnlyList<IPaymentItem> IBaseOrder.Donations { get { return donations; } }
        IReadOnlyList<IBaseOrderGuest> IBaseOrder.Guests { get { return guests; } }
        IReadOnlyList<Guid> IBaseOrder.CustomerIds { get { return customerIds; } }
        ICard51OrderInfo IBaseOrder.BraratroCard51Info { get { return braratroCard51Info; } }

        /// <summary>
        /// Another name for WasPrepayed. The setter goes through the WasPrepayed property, so the
        /// equality guard and Invalidate both apply.
        /// </summary>
        public bool WasPrepaid
        {
            get { return WasPrepayed; }
            set { WasPrepayed = value; }
        }

        /// <summary>
        /// Passes every flyer discount item in Discounts to FlyerDiscountDriver, but only while the
        /// order's Status is NEW. Orders in any other status return without doing anything.
        /// </summary>
        protected void UpdateFlyersBeforeSave()
        {
            if (Status != OrderStatus.NEW)
                return;

            // Discounts must be non-null for a NEW order, because this dereferences it. After the
            // Guid constructor the field is null until Discounts is assigned.
            foreach (var flyer in Discounts.Items.OfType<IFlyerDiscountItem>())
            {
                FlyerDiscountDriver.HandleOrderChange(this, flyer);
            }
        }

        public abstract IBaseOrderEntity ToBaseOrder();

        /// <summary>
        /// Copies the order under another id. It builds an entity with ToBaseOrder, sets the new id
        /// on that entity and wraps it in a new builder.
        /// </summary>
        public IBaseOrderBuilder Clone(Guid newId)
        {
            var baseOrder = ToBaseOrder();
            ((Entity)baseOrder).Id = newId;
            return baseOrder.CreateBuilder();
        }

		/// <summary>
		/// Called by each guarded setter after a change has been stored. Subclasses decide what to
		/// do with it, and the constructors and Update do not call it.
		/// </summary>
		public abstract void Invalidate();
    }
}
