/*
 * Builds the cash-server record of one sold, returned or written-off order line and converts it
 * for the data layer. Each constructor handles one source: a dish entry, a modifier chosen on a
 * cooking item, a rate-schedule entry of a time-paid service, a removed item, or, through
 * CreateItemSaleEventByDiscount, a bare product sum. The entry-based constructors follow a fixed
 * order. They copy common fields from the entry and payment event, then add fields for the item
 * kind, then call RecomputeSums last. RecomputeSums reads the Nds, DishAmount, RemovalType,
 * DocumentPaymentType and zeroVat values written before it, and it writes back the order entry's
 * FixedVatSum. ConvertTo later produces the data-layer ItemSaleEvent, filling it through
 * WriteFields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Data.Entities.PriceList;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing.Group;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Rows go to the ItemSaleEvents table. The event identity is passed to the base constructor
    /// and comes from one of the GetEventId overloads or from a fresh Guid.
    /// </summary>
    [Table(Name = "ItemSaleEvents")]
    [GenerateAdoNetHelpers]
    public sealed class ItemSaleEvent : BrarovoEvent, IItemSaleEvent
    {
        /// <summary>
        /// Marks events whose VAT must be dropped. It is true for removed-item events and equals
        /// the payment event's IsWriteOff flag for entry-based events. When it is true,
        /// RecomputeSums zeroes Nds, NdsSum and the entry's FixedVatSum after computing them.
        /// </summary>
        private bool zeroVat;

        /// <summary>
        /// Not a mapped column. It is copied from the payment event. An IWriteoffPaymentType here
        /// makes IsDeletionOrWriteoff true, and WriteFields turns the value into the data-layer
        /// WriteoffPaymentType reference.
        /// </summary>
        public IPaymentType DocumentPaymentType;

        /// <summary>
        /// Redeclared with new only to attach the primary-key column mapping; reads and writes go
        /// straight to the base Id.
        /// </summary>
        [Column(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true)]
	public new System.Guid Id { get { return base.Id; } set { base.Id = value; } }

        [Column]
	public Guid DishOrderEntryId { get; set; }
        /// <summary>
        /// Taken from the payment event, not from the order entry.
        /// </summary>
        [Column]
	public DateTime Date { get; set; }
        [Column]
	public Guid OrderId { get; set; }
        [Column]
	public Guid SessionId { get; set; }

        /// <summary>
        /// Money and percentage columns are mapped per provider configuration: numeric(29,4) under
        /// SqlCe and numeric(15,4) under SQLite, both with four fractional digits. Nds holds a VAT
        /// percent, not an amount.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal Nds { get; set; }

        /// <summary>
        /// Set from whether FrontCorporatedProperties has an NdsAccount, for entry-based events and
        /// service fees; removed-item events and other product-sum events keep it false.
        /// </summary>
        [Column]
	public bool NdsEnabled { get; set; }

        /// <summary>
        /// VAT amount of the line, computed in RecomputeSums or the product-sum constructor; it
        /// ends as zero for write-off and split-VAT events.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal NdsSum { get; set; }

        /// <summary>
        /// No constructor sets a non-zero value; RecomputeSums writes zero explicitly and
        /// WriteFields copies it unchanged.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal NdsSumFiscal { get; set; }

        /// <summary>
        /// Mapped to a uniqueidentifier column through MemberMapper. For entry-based events,
        /// BoughtFromCashdesk is taken from this product's IsForPurchase flag.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IProduct))]
	public IProduct Dish { get; set; }

        [Column(DbType = "nvarchar(4000)")]
	public string DishCustomName { get; set; }

        [Column(DbType = "nvarchar(4000)")]
	public string Comment { get; set; }

        [Column(DbType = "nvarchar(4000)")]
	public string DeletionComment { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IRestaurantSection))]
	public IRestaurantSection CookingPlace { get; set; }

        /// <summary>
        /// Always copied from the payment event.
        /// </summary>
        [Column]
	public SalesVersionCompatibility VersionCompatibility { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(ICookingPlaceType))]
	public ICookingPlaceType CookingPlaceType { get; set; }

        /// <summary>
        /// Null when the line has no product size.
        /// </summary>
        [Column(CanBeNull = true)]
	public Guid? ProductSizeId { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IAccount))]
	public IAccount PaymentSystemAccount { get; set; }

        /// <summary>
        /// Cooking items supply CookingStartTime and time-paid services supply PrintTime; other
        /// events leave it null.
        /// </summary>
        [Column(CanBeNull = true)]
	public DateTime? PrintTime { get; set; }

        [Column(CanBeNull = true)]
	public DateTime? DeliverTime { get; set; }

        /// <summary>
        /// Unit price from IOrderPrices for entry-based events; for product-sum events it equals
        /// the signed sum.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal DishPrice { get; set; }

        /// <summary>
        /// Signed quantity: negated for storno, multiplied by the common-modifier usage rate and by
        /// the write-off ratio. Its sign drives the sign of every sum in RecomputeSums.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal DishAmount { get; set; }

        /// <summary>
        /// Line cost with VAT, signed like DishAmount; reduced to a VAT-free figure when split VAT
        /// applies.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal DishSum { get; set; }

        /// <summary>
        /// 100 for deletions and write-offs; otherwise taken from the discounts applied to the
        /// entry.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal DiscountPercent { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal DiscountSum { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal IncreasePercent { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal IncreaseSum { get; set; }

        /// <summary>
        /// Zero for deleted or written-off lines in entry-based events.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
	public decimal DishSumAfterDiscount { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IUser))]
	public IUser Waiter { get; set; }

        [Column]
	public int PrechequeGuestNum { get; set; }

        /// <summary>
        /// Id of the deletion method; null when the line was not deleted.
        /// </summary>
        [Column(DbType = "nvarchar(4000)")]
	public string DeletionMethodId { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IRemovalType))]
	public IRemovalType RemovalType { get; set; }

        /// <summary>
        /// Three states: null means not deleted, true means deleted with write-off, false means
        /// deleted without write-off.
        /// </summary>
        [Column]
	public bool? DeletedWithWriteoff { get; set; }

	/// <summary> Блюдо, с которым продали. </summary>
	public IProduct SoldWithDish { get; set; }

        /// <summary>
        /// Holds the parent item's sale event Id, or the removed item's ParentId. Guid.Empty means
        /// no parent, and WriteFields writes null for it. Unlike SoldWithDish, it is a mapped
        /// column.
        /// </summary>
        [Column]
	public Guid SoldWithItem { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IStore))]
	public IStore SourceStore { get; set; }

        /// <summary>
        /// Set only when the payment event has a document payment type and the line has no deletion
        /// method, from the payment event's WriteoffStore.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IStore))]
	public IStore DestinationStore { get; set; }

        /// <summary>
        /// Comes from the order prices for entry events and from the price list for removed items
        /// and service fees. Other product-sum events leave it null.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [MemberMapper(typeof(ITaxCategory))]
	public ITaxCategory TaxCategory { get; set; }

        /// <summary>
        /// Guid.Empty when the line is not part of a combo; ComboProgramId follows the same rule.
        /// </summary>
        [Column]
	public Guid ComboId { get; set; }

        [Column]
	public Guid ComboProgramId { get; set; }

        [Column(DbType = "nvarchar(4000)")]
	public string ComboName { get; set; }

        [Column]
	public int ComboAmount { get; set; }

        [Column(CanBeNull = true)]
	public Guid? ComboSizeId { get; set; }

        [Column]
	public bool BoughtFromCashdesk { get; set; }

	/// <summary> Позиция учтена в схеме НДС и должна быть задублирована как в Документе Продажа
	/// и Документе реализации (при продаже с НДС), так и в Фискальном чеке (при любой продаже с НДС). </summary>
	public bool IsSplitVat { get; set; }

        /// <summary>
        /// Leaves every field at its default; the mapped properties are then filled by whoever
        /// creates the instance.
        /// </summary>
        public ItemSaleEvent()
        {
        }

        /// <summary>
        /// Builds the event for a root dish entry. The Id is the entry's stored ItemSaleEventId, or
        /// a new Guid for storno.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, IDishOrderEntryBuilder item, IRootOrderItem rootItem, bool storno, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices)
            : base(GetEventId(item, storno))
	{
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (orderPrices == null)
                throw new ArgumentNullException(nameof(orderPrices));

            // Common fields come first because the later writers and RecomputeSums read the Nds,
            // amount and deletion state set here.
            WriteCommonFieldsFromEventItem(order, paymentEvent, item, rootItem, storno, rootItem.DeletionMethod, discounts, orderPrices);
            WriteCommonFieldsFromBaseOrderItem(rootItem);
            // Replaces Comment for cooking items, so it must run before the campaign text is
            // appended.
            WriteFieldsFromBaseOrderItem(rootItem);
            // Appends campaign information to the Comment written just above; calling it earlier
            // would lose the suffix.
            WriteBraratroCard5AdditionalInfo(item, order);

            // Runs last because it needs DishAmount's sign, the final Nds and the deletion state
            // written above.
            RecomputeSums(discounts, item, storno, order, orderPrices);
        }

        /// <summary>
        /// Builds the event for a modifier chosen on a cooking item, and mainSaleEvent must already
        /// exist so it can be linked as the parent. commonModifierUsageRate scales the quantity and
        /// every sum, and isSecondaryCommonModifier picks the secondary stored id and is passed to
        /// the rounding helpers. Example: a rate of 0.5 on an entry amount of 2 gives DishAmount 1
        /// before storno and write-off adjustments.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, ICookingOrderItem mainItem, IChoiceBindingEntryBuilder eventItem, bool storno, ItemSaleEvent mainSaleEvent,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, decimal commonModifierUsageRate = decimal.One, bool isSecondaryCommonModifier = false)
            : base(GetEventId(eventItem, storno, isSecondaryCommonModifier))
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentEvent == null)
                throw new ArgumentNullException(nameof(paymentEvent));
            if (mainItem == null)
                throw new ArgumentNullException(nameof(mainItem));
            if (eventItem == null)
                throw new ArgumentNullException(nameof(eventItem));
            if (mainSaleEvent == null)
                throw new ArgumentNullException(nameof(mainSaleEvent));
            if (orderPrices == null)
                throw new ArgumentNullException(nameof(orderPrices));

            WriteCommonFieldsFromEventItem(order, paymentEvent, eventItem, mainItem, storno, eventItem.DeletionMethod, discounts, orderPrices, commonModifierUsageRate);
            WriteCommonFieldsFromBaseOrderItem(mainItem);
            WriteFieldsFromChoiceBindingEntry(eventItem, mainSaleEvent, mainItem);

            RecomputeSums(discounts, eventItem, storno, order, orderPrices, commonModifierUsageRate, isSecondaryCommonModifier);
        }

        /// <summary>
        /// Builds the event for a rate-schedule entry of a time-paid service item. mainSaleEvent is
        /// not checked, and when it is null no parent link is written. The main item is cast to
        /// IRootOrderItem to read its deletion method.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, ITimePayServiceOrderItem mainItem, IRateScheduleEntryBuilder eventItem, bool storno, ItemSaleEvent mainSaleEvent,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices)
            : base(GetEventId(eventItem, storno))
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentEvent == null)
                throw new ArgumentNullException(nameof(paymentEvent));
            if (mainItem == null)
                throw new ArgumentNullException(nameof(mainItem));
            if (eventItem == null)
                throw new ArgumentNullException(nameof(eventItem));
            if (orderPrices == null)
                throw new ArgumentNullException(nameof(orderPrices));

            WriteCommonFieldsFromEventItem(order, paymentEvent, eventItem, mainItem, storno, ((IRootOrderItem)mainItem).DeletionMethod, discounts, orderPrices);
            WriteCommonFieldsFromBaseOrderItem(mainItem);
            WriteFieldsFromRateScheduleEntry(mainSaleEvent, mainItem);
            RecomputeSums(discounts, eventItem, storno, order, orderPrices);
        }

        /// <summary>
        /// Records a removed order item without calling RecomputeSums. Price, amount and cost are
        /// copied as they are, DishSumAfterDiscount stays zero, and VAT is kept only as a percent
        /// with NdsSum zero. The Id reuses the removed item's stored id, or the secondary stored id
        /// for a secondary common modifier.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, IRemovedOrderItem item, IProduct parentDish)
            : base(GetEventId(item))
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentEvent == null)
                throw new ArgumentNullException(nameof(paymentEvent));
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            Date = paymentEvent.Date;
            OrderId = paymentEvent.OrderId;

            Dish = item.Dish;
            DishCustomName = item.DishCustomName;

            DishPrice = item.Price;
            DishAmount = item.Amount;
            DishSum = item.Cost;
            BoughtFromCashdesk = false;

            DeletionMethodId = null;
            DeletedWithWriteoff = false;
            DeletionComment = null;
            RemovalType = null;
            VersionCompatibility = paymentEvent.VersionCompatibility;

            // IsDeletionOrWriteoff reads RemovalType and DocumentPaymentType as they stand at this
            // point in the constructor.
            DiscountPercent = IsDeletionOrWriteoff ? 100m : 0m;
            DiscountSum = IsDeletionOrWriteoff ? DishSum : 0m;
            IncreasePercent = 0;
            IncreaseSum = 0;

            SessionId = paymentEvent.SessionId;

            ComboId = Guid.Empty;
            ComboProgramId = Guid.Empty;

            // Falls back to the payment event's waiter when the item has none.
            Waiter = item.Waiter ?? paymentEvent.Waiter;

            Nds = item.VatPercent;
            NdsSum = 0;
            NdsEnabled = false;
            // Marks the event as zero-VAT; no sum in this constructor depends on it because
            // RecomputeSums is not called.
            zeroVat = true;

            PrintTime = null;
            DeliverTime = null;

            Comment = item.Comment;
            ProductSizeId = GetServerEntityId(item.ProductSize);
            CookingPlaceType = item.CookingPlaceType;
            CookingPlace = item.CookingPlace;

            // A parent dish makes this a child line. item.ParentId must then have a value, since
            // Value throws InvalidOperationException when it is null.
            if (parentDish != null)
            {
                SoldWithDish = parentDish;
                SoldWithItem = item.ParentId.Value;
            }

            // The taxation system depends on the cooking place type and the order type. The tax
            // category is then looked up for the dish, size, order type and that system.
            TaxationSystem taxationSystem = ServiceFactory.Instance.Config.Group.Current.GetTaxationSystem(CookingPlaceType, order.OrderType);
            TaxCategory = ServiceFactory.Instance.PriceList.GetTaxCategory(item.Dish, item.ProductSize, order.OrderType, taxationSystem);
        }

        /// <summary>
        /// Builds a one-unit line for a bare product sum, such as a discount or service fee, with a
        /// fresh Guid on every call. Amount is 1, or -1 for storno, and price, sum and sum after
        /// discount all equal sum times that sign.
        /// </summary>
        private ItemSaleEvent(
            IBaseOrder order,
            IOrderPaymentEvent paymentEvent,
            bool storno,
            IProduct product,
            decimal sum,
            bool isServiceFee = false)
            : base(Guid.NewGuid())
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentEvent == null)
                throw new ArgumentNullException(nameof(paymentEvent));
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            Date = paymentEvent.Date;
            OrderId = paymentEvent.OrderId;
            Dish = product;
            DishAmount = Storno(storno, 1);
            // Example: sum 50 with storno gives DishAmount -1, and DishPrice, DishSum and
            // DishSumAfterDiscount all become -50.
            DishPrice = DishSum = DishSumAfterDiscount = sum * Storno(storno, 1);
            // True when the signs of amount and price differ. Sum -50 without storno gives amount
            // 1 and price -50, so true. Sum 50 with storno gives -1 and -50, so false. A zero sum
            // counts as non-negative.
            BoughtFromCashdesk = DishAmount >= 0 != DishPrice >= 0;

            DeletionMethodId = null;
            DeletedWithWriteoff = null;
            DeletionComment = null;
            RemovalType = null;
            VersionCompatibility = paymentEvent.VersionCompatibility;
            DocumentPaymentType = paymentEvent.DocumentPaymentType;

            IncreasePercent = DiscountPercent = default(decimal);
            IncreaseSum = DiscountSum = default(decimal);

            SessionId = paymentEvent.SessionId;

            ComboId = Guid.Empty;
            ComboProgramId = Guid.Empty;

            Waiter = paymentEvent.Waiter;
            CookingPlaceType = product.CookingPlaceType;
            // The cooking place is resolved from the payment event's section only when the product
            // has a cooking place type; Item1 of the returned tuple is used.
            CookingPlace = CookingPlaceType?.GetCookingPlace(paymentEvent.RestaurantSection, product).Item1;

            // Only service fees get a tax category and VAT; other product sums get neither.
            if (isServiceFee)
            {
                // Without a cooking place type, no taxation system is passed to the tax-category
                // lookup.
                var taxationSystem = product.CookingPlaceType != null
                    ? ServiceFactory.Instance.Config.Group.Current.GetTaxationSystem(product.CookingPlaceType, order.OrderType)
                    : null;
                TaxCategory = ServiceFactory.Instance.PriceList.GetTaxCategory(product, null, order.OrderType, taxationSystem);
                NdsEnabled = FrontCorporatedProperties.Instance.NdsAccount != null;

                // Write-off payments carry no VAT, even for a service fee.
                if (paymentEvent.IsWriteOff)
                {
                    Nds = decimal.Zero;
                    NdsSum = decimal.Zero;
                }
                else
                {
                    Nds = TaxCategory?.VatPercent ?? decimal.Zero;
                    // When the order's prices include VAT, the tax is extracted from DishSum.
                    // Otherwise it is the Nds percentage of DishSum, rounded with the
                    // currency-specific rule.
                    NdsSum = order.IsVatIncluded()
                        ? MoneyUtils.GetVatSum(DishSum, Nds)
                        : MoneyUtils.GetPercentOfSum(DishSum, Nds).CurrencySpecificMoneyRound();
                }
            }
            else
            {
                TaxCategory = null;
                NdsEnabled = false;
                Nds = decimal.Zero;
                NdsSum = decimal.Zero;
            }

            PrintTime = null;
            DeliverTime = null;

            Comment = null;
            ProductSizeId = null;
        }

        /// <summary>
        /// Non-storno events reuse the id stored on the entry, so building the event again for the
        /// same entry gives the same Id. A storno gets a new Guid and so becomes a separate row. An
        /// empty stored id is rejected with a message asking for the orders upgrade.
        /// </summary>
        private static Guid GetEventId(IDishOrderEntry eventItem, bool storno)
        {
            if (eventItem == null)
                throw new ArgumentNullException(nameof(eventItem));

            if (eventItem.ItemSaleEventId == Guid.Empty)
                throw new ArgumentException($"BaseOrderEntry with id {eventItem.Id} has empty ItemSaleEventId. Run upgrade tool for orders upgrade.", nameof(eventItem));

            return storno ? Guid.NewGuid() : eventItem.ItemSaleEventId;
        }

        /// <summary>
        /// Same rule as the dish overload, but a secondary common modifier uses
        /// ItemSaleEventIdSecondary, which must then have a value. Storno is checked first, so a
        /// storno of a secondary modifier still gets a new Guid. The primary stored id must be
        /// non-empty even when the secondary one is used.
        /// </summary>
        private static Guid GetEventId(IChoiceBindingEntry eventItem, bool storno, bool isSecondaryCommonModifier)
        {
            if (eventItem == null)
                throw new ArgumentNullException(nameof(eventItem));

            if (eventItem.ItemSaleEventId == Guid.Empty)
                throw new ArgumentException($"BaseOrderEntry with id {eventItem.Id} has empty ItemSaleEventId. Run upgrade tool for orders upgrade.", nameof(eventItem));

            if (storno)
                return Guid.NewGuid();
            if (!isSecondaryCommonModifier)
                return eventItem.ItemSaleEventId;
            return eventItem.ItemSaleEventIdSecondary.Value;
        }

        /// <summary>
        /// Removed items have no storno case; the choice between the primary and secondary stored
        /// id follows the item's own IsSecondaryCommonModifier flag.
        /// </summary>
        private static Guid GetEventId(IRemovedOrderItem eventItem)
        {
            if (eventItem == null)
                throw new ArgumentNullException(nameof(eventItem));

            if (eventItem.ItemSaleEventId == Guid.Empty)
                throw new ArgumentException($"RemovedOrderItem with id {eventItem.RemovedOrderItemId} has empty ItemSaleEventId.", nameof(eventItem));

            if (!eventItem.IsSecondaryCommonModifier)
                return eventItem.ItemSaleEventId;
            return eventItem.ItemSaleEventIdSecondary.Value;
        }

        /// <summary>
        /// For cooking items, writes the comment text and product size. For any root item, writes
        /// the cooking place type and place.
        /// </summary>
        private void WriteFieldsFromBaseOrderItem(IRootOrderItem orderItem)
        {
            ICookingOrderItem cookingItem = orderItem as ICookingOrderItem;
            if (cookingItem != null)
            {
                Comment = cookingItem.Comment?.Comment;
                ProductSizeId = GetServerEntityId(cookingItem.ProductSize);
            }

            CookingPlaceType = orderItem.CookingPlaceType;
            CookingPlace = orderItem.CookingPlace;
        }

        /// <summary>
        /// Записать в дополнительное поле Comment информацию о кампаниях braratroCard5,
        /// акции которых были применены к текущей позиции заказа.
        /// </summary>
        private void WriteBraratroCard5AdditionalInfo(IDishOrderEntry item, IBaseOrder order)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Unless the cash server configuration enables the campaign flush, Comment stays as it
            // is.
            if (!ServiceFactory.Instance.Config.CashServerConfig.EnableAppliedBraratroCard5CampaignsToItemSaleEventFlush)
                return;

            string campaignsDescription = GetAppliedBraratroCard5CampaignsDescription(item, order);

            // A null Comment contributes an empty string to the result. When the result is longer
            // than 255 characters, Comment is left unchanged rather than truncated.
            if (campaignsDescription != null)
            {
                // Флушим в вайтлист, если он суммарно не превышает 255 символов
                string result = Comment + "/ic5/" + campaignsDescription;
                if (result.Length <= 255)
                {
                    Comment = result;
                }
            }
        }

        /// <summary>
        /// Получить информацию о кампаниях braratroCard5, акции которых были применены к текущей позиции заказа.
        /// </summary>
        /// <returns>Информация о кампаниях в формате Json. Порядок следования полей Id и Name отличается от исходного для того, чтобы с большей
        /// вероятностью попадать в белый список полей Comment.</returns>
        private static string GetAppliedBraratroCard5CampaignsDescription(IDishOrderEntry orderItem, IBaseOrder order)
        {
            if (orderItem == null)
                throw new ArgumentNullException(nameof(orderItem));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Only BraratroCardDiscountItem entries among the order's discounts are considered;
            // with none, there is nothing to describe.
            List<BraratroCardDiscountItem> orderBraratroCard5DiscountItems = order.Discounts.Items.OfType<BraratroCardDiscountItem>().ToList();
            if (orderBraratroCard5DiscountItems.IsEmpty())
            {
                return null;
            }

            // Keeps campaigns whose OrderItems contain this entry's Id, across all such discount
            // items. A campaign listed in two discount items therefore appears twice.
            List<AppliedBraratroCard5CampaignInfo> appliedCampaignsInfo = orderBraratroCard5DiscountItems
                .SelectMany(d => d.AppliedBraratroCard5Campaigns)
                .Where(campaign => campaign.OrderItems.Contains(orderItem.Id))
                .Select(campaign => new AppliedBraratroCard5CampaignInfo
                {
                    Id = campaign.Id,
                    Name = campaign.Name
                })
                .ToList();

            if (appliedCampaignsInfo.Count > 0)
            {
                // Serializes the list as a JSON array of objects with Id and Name members. The
                // stream is rewound to position 0 after writing; without that, ReadToEnd would
                // start at the end and return an empty string.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(appliedCampaignsInfo.GetType());
                using (MemoryStream jsonConvertStream = new MemoryStream())
                using (StreamReader jsonReader = new StreamReader(jsonConvertStream, Encoding.UTF8))
                {
                    serializer.WriteObject(jsonConvertStream, appliedCampaignsInfo);
                    jsonConvertStream.Position = 0;
                    return jsonReader.ReadToEnd();
                }
            }

            // No matching campaign gives null, the same result as having no campaign discounts.
            return null;
        }

        /// <summary>
        /// Информация о кампании braratroCard5. В базу записывается json объекта, так как нам необходимо хранить
        /// информацию о всех примененных кампаниях. Но в запись в json не полностью попадает в белый список.
        /// Поэтому приходится основную информацию, очевидно, нужную в базе для поиска, выносить отдельно.
        /// Например,Ate = ad9d6b32-788d-11e8-80ca-005056b3daec попадает в белый список, а "id":"ad9d6b32-788d-11e8-80ca-005056b3daec" нет.
        /// </summary>
        [DataContract]
        private sealed class AppliedBraratroCard5CampaignInfo
        {
            /// <summary>
            /// The explicit DataMember names fix the JSON keys as Id and Name.
            /// </summary>
            [DataMember(Name = "Id")]
            public Guid Id { get; set; }

            [DataMember(Name = "Name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Links a modifier to its main item. The size is the binding's product size coerced
        /// against the main item's size, the cooking place comes from the binding entry, and
        /// SoldWithDish and SoldWithItem point at the main item's event.
        /// </summary>
        private void WriteFieldsFromChoiceBindingEntry(IChoiceBindingEntry choiceBindingEntry, ItemSaleEvent mainSaleEvent, ICookingOrderItem mainItem)
        {
            ProductSizeId = GetServerEntityId(
                choiceBindingEntry.GetBinding().Case(x => x.Product, x => x.Product)
                    .CoerceProductSize(mainItem.ProductSize));

            CookingPlaceType = choiceBindingEntry.GetCookingPlaceType();
            CookingPlace = choiceBindingEntry.GetCookingPlace();

            SoldWithDish = mainSaleEvent.Dish;
            SoldWithItem = mainSaleEvent.Id;
        }

        /// <summary>
        /// The cooking place comes from the service item. The parent link is written only when a
        /// main event was given.
        /// </summary>
        private void WriteFieldsFromRateScheduleEntry(ItemSaleEvent mainSaleEvent, IRootOrderItem mainItem)
        {
            CookingPlaceType = mainItem.CookingPlaceType;
            CookingPlace = mainItem.CookingPlace;

            if (mainSaleEvent != null)
            {
                SoldWithDish = mainSaleEvent.Dish;
                SoldWithItem = mainSaleEvent.Id;
            }
        }

        /// <summary>
        /// Service items load payment-system data. Cooking items set print and deliver times and
        /// then return, so the time-paid branch runs only for items that are not cooking items.
        /// </summary>
        private void WriteCommonFieldsFromBaseOrderItem(IRootOrderItem orderItem)
        {
            IServiceOrderItem service = orderItem as IServiceOrderItem;
            if (service != null)
            {
                LoadPaymentSystemData(service.PaymentSystem);
            }

            ICookingOrderItem cooking = orderItem as ICookingOrderItem;
            if (cooking != null)
            {
                PrintTime = cooking.CookingStartTime;
                DeliverTime = cooking.DeliverTime;
                return;
            }

            ITimePayServiceOrderItem timePay = orderItem as ITimePayServiceOrderItem;
            if (timePay != null)
            {
                PrintTime = timePay.PrintTime;
            }
        }

        /// <summary>
        /// Replaces the Nds percent that was set from the entry's FixedVat, so it must run after
        /// WriteCommonFieldsFromEventItem and before RecomputeSums. A null payment system changes
        /// nothing.
        /// </summary>
        private void LoadPaymentSystemData(IPaymentSystem paymentSystem)
        {
            if (paymentSystem != null)
            {
                PaymentSystemAccount = paymentSystem.Account;
                Nds = paymentSystem.Nds;
            }
        }

        /// <summary>
        /// Fills the fields shared by all entry-based events. Price and tax category come from
        /// orderPrices for this entry, and quantity is the entry amount times the usage rate. Later
        /// checks rely on fields set before them; the discount percents, for example, depend on the
        /// deletion and payment-type fields.
        /// </summary>
        private void WriteCommonFieldsFromEventItem(
            IBaseOrder order,
            IOrderPaymentEvent paymentEvent,
            IDishOrderEntry orderEntry,
            IRootOrderItem orderItem,
            bool storno,
            IOrderDeletionMethod deletionMethodSource,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderPrices orderPrices,
            decimal commonModifierUsageRate = decimal.One)
        {
            Date = paymentEvent.Date;
            OrderId = paymentEvent.OrderId;
            DishOrderEntryId = orderEntry.Id;

            Dish = orderEntry.Dish;
            DishCustomName = orderEntry.DishCustomName;

            DishPrice = orderPrices[orderEntry].Price;
            // Example: amount 3 at rate 1 with storno gives -3; a write-off ratio of 0.5 further
            // down makes it -1.5.
            DishAmount = Storno(storno, orderEntry.Amount * commonModifierUsageRate);
            BoughtFromCashdesk = orderEntry.Dish.IsForPurchase;

            TaxCategory = orderPrices[orderEntry].TaxCategory;

            // An explicit deletion method wins; otherwise the discounts service may supply a flyer
            // deletion method. With neither, all four deletion fields stay null, which means not
            // deleted.
            IOrderDeletionMethod deletionMethod = deletionMethodSource ?? ServiceFactory.Instance.Discounts.GetFlyerDeletionMethod(order, orderEntry);
            DeletionMethodId = deletionMethod?.Id;
            DeletedWithWriteoff = deletionMethod?.ShouldWriteoff;
            DeletionComment = deletionMethod?.Comment;
            RemovalType = deletionMethod?.RemovalType;

            VersionCompatibility = paymentEvent.VersionCompatibility;

            // The payment type and destination store are taken only when the line has no deletion
            // method, so for a deleted line IsDeletionOrWriteoff depends on RemovalType alone.
            if (paymentEvent.DocumentPaymentType != null && !DeletedWithWriteoff.HasValue)
            {
                DocumentPaymentType = paymentEvent.DocumentPaymentType;
                DestinationStore = paymentEvent.WriteoffStore;
            }
            if (paymentEvent.IsWriteOff)
            {
                DishAmount *= (decimal)paymentEvent.WriteoffRatio;
            }

            // Must come after RemovalType and DocumentPaymentType are set, because
            // IsDeletionOrWriteoff reads them. Deleted or written-off lines show a 100% discount
            // and no increase.
            if (IsDeletionOrWriteoff)
            {
                DiscountPercent = 100.0m;
                IncreasePercent = 0.0m;
            }
            else
            {
                DiscountPercent = orderEntry.GetDiscountPercent(discounts, orderPrices);
                IncreasePercent = orderEntry.GetIncreasePercent(discounts, orderPrices);
            }

            SessionId = paymentEvent.SessionId;

            // When the item is not part of a combo, the combo fields become empty Guids, null and
            // zero.
            var combo = orderItem.TryGetCombo(order);
            ComboId = combo != null ? combo.Id : Guid.Empty;
            ComboProgramId = combo != null ? combo.ProgramId : Guid.Empty;
            ComboName = combo?.Name;
            ComboAmount = combo?.Amount ?? 0;
            ComboSizeId = combo?.Size?.Id;

            Waiter = orderItem.Waiter ?? paymentEvent.Waiter;

            // Nds starts as the entry's fixed VAT percent, or zero; LoadPaymentSystemData may
            // later replace it for service items.
            Nds = orderEntry.FixedVat.GetValueOrDefault(decimal.Zero);
            NdsEnabled = FrontCorporatedProperties.Instance.NdsAccount != null;
            // Write-off payments have all their VAT zeroed later in RecomputeSums.
            zeroVat = paymentEvent.IsWriteOff;
        }

        /// <summary>
        /// Copies this event onto the data-layer ItemSaleEvent after the base fields. Entity
        /// references are cast to their concrete cash-server classes before conversion, so a
        /// property holding another implementation of its interface would throw
        /// InvalidCastException. DishPlanAmount is always 0.
        /// </summary>
        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);

            Brarovo.Data.ItemSaleEvent itemSaleEvent = (Brarovo.Data.ItemSaleEvent)destination;
            itemSaleEvent.Date = Date;
            itemSaleEvent.OrderId = OrderId;
            itemSaleEvent.PrintTime = PrintTime;
            itemSaleEvent.DeliverTime = DeliverTime;
            itemSaleEvent.DishInfo = ((Product)Dish).NullSafeConvertTo<Brarovo.Data.Product>();
            itemSaleEvent.IncomeSupplier = ((User)Dish?.InvoiceSupplier)?.NullSafeConvertTo<Brarovo.Data.User>();
            itemSaleEvent.DishPrice = DishPrice;
            itemSaleEvent.DishAmount = DishAmount;
            itemSaleEvent.DishPlanAmount = 0;
            itemSaleEvent.DishSum = DishSum;
            itemSaleEvent.Comment = Comment;
            itemSaleEvent.DeletionComment = DeletionComment;
            // Only a reference holding the size id is created, or null when there is no size.
            itemSaleEvent.DishSize = CreateRmsEntityReference<Brarovo.Data.ProductSize>(ProductSizeId);
            itemSaleEvent.NdsSumFiscal = NdsSumFiscal;
            itemSaleEvent.Discount = DiscountPercent;
            itemSaleEvent.DiscountSum = DiscountSum;
            itemSaleEvent.NdsEnabled = NdsEnabled;
            itemSaleEvent.NdsSum = NdsSum;
            itemSaleEvent.Nds = Nds;
            itemSaleEvent.Increase = IncreasePercent;
            itemSaleEvent.IncreaseSum = IncreaseSum;
            itemSaleEvent.DishDiscountSum = DishSumAfterDiscount;
            itemSaleEvent.Waiter = ((User)Waiter).NullSafeConvertTo<Brarovo.Data.User>();
            itemSaleEvent.PrechequeGuestNum = PrechequeGuestNum;
            itemSaleEvent.DeletionMethodId = DeletionMethodId;
            itemSaleEvent.RemovalType = ((Entities.CashServerEntities.RemovalType)RemovalType).NullSafeConvertTo<Brarovo.Data.RemovalType>();
            itemSaleEvent.PaymentSystemAccount = ((Account)PaymentSystemAccount).NullSafeConvertTo<Brarovo.Data.Account>();
            // Null DeletedWithWriteoff maps to NOT_DELETED, true to DELETED_WITH_WRITEOFF and
            // false to DELETED_WITHOUT_WRITEOFF.
            itemSaleEvent.DeletedWithWriteoff = Brarovo.Data.DishDeletionStatus.NOT_DELETED;
            if (DeletedWithWriteoff.HasValue)
                itemSaleEvent.DeletedWithWriteoff = DeletedWithWriteoff.GetValueOrDefault()
                    ? Brarovo.Data.DishDeletionStatus.DELETED_WITH_WRITEOFF
                    : Brarovo.Data.DishDeletionStatus.DELETED_WITHOUT_WRITEOFF;
            itemSaleEvent.SoldWithDish = ((Product)SoldWithDish).NullSafeConvertTo<Brarovo.Data.Product>();
            itemSaleEvent.CookingPlace = ((RestaurantSection)CookingPlace).NullSafeConvertTo<Brarovo.Data.RestaurantSection>();
            itemSaleEvent.CookingPlaceType = ((CookingPlaceType)CookingPlaceType).NullSafeConvertTo<Brarovo.Data.CookingPlaceType>();
            // Guid.Empty means no parent item and is written as null.
            itemSaleEvent.SoldWithItem = SoldWithItem == Guid.Empty ? (Guid?)null : SoldWithItem;
            itemSaleEvent.TaxCategory = ((Entities.CashServerEntities.TaxCategory)TaxCategory).NullSafeConvertTo<Brarovo.Data.TaxCategory>();
            itemSaleEvent.VersionCompatibility = VersionCompatibility;
            itemSaleEvent.SplitVat = IsSplitVat;
            // Three payment-type classes are mapped, each to a new data-layer object carrying only
            // the Id. Any other type, or none, leaves WriteoffPaymentType null.
            Brarovo.Data.PaymentType writeoffPaymentType = null;
            if (DocumentPaymentType is PaymentSystem.WriteoffPaymentType)
            {
                writeoffPaymentType = new Brarovo.Data.WriteoffPaymentType { Id = DocumentPaymentType.Id };
            }
            else if (DocumentPaymentType is PaymentSystem.ConfigurablePaymentType)
            {
                writeoffPaymentType = new Brarovo.Data.ConfigurablePaymentType { Id = DocumentPaymentType.Id };
            }
            else if (DocumentPaymentType is PaymentSystem.CreditPaymentType)
            {
                writeoffPaymentType = new Brarovo.Data.CreditPaymentType { Id = DocumentPaymentType.Id };
            }
            itemSaleEvent.WriteoffPaymentType = writeoffPaymentType;
            itemSaleEvent.Store = ((Entities.CashServerEntities.Store)SourceStore).NullSafeConvertTo<Brarovo.Data.Store>();
            itemSaleEvent.StoreTo = ((Entities.CashServerEntities.Store)DestinationStore).NullSafeConvertTo<Brarovo.Data.Store>();
        }

        /// <summary>
        /// Creates the data-layer event with order-level fields from the converted payment event
        /// and this event's discount sums, then lets WriteFields fill the rest.
        /// </summary>
        public Brarovo.Data.ItemSaleEvent ConvertTo(Brarovo.Data.OrderPaymentEvent paymentEvent, OrderDiscountsData discountsData)
        {
            var result =
                new Brarovo.Data.ItemSaleEvent
                    {
                        OrderBanquet = paymentEvent.IsBanquet,
                        Session = paymentEvent.Session,
                        RestaurantSection = paymentEvent.RestaurantSection,
                        OrderNum = paymentEvent.OrderNum,
                        TableNum = paymentEvent.TableNum,
                        DiscountSums = discountsData.GetDiscountsSumsFor(this),
                        BoughtFromCashdesk = BoughtFromCashdesk,
                    };
            // OpenTime is rebuilt from its date and time parts down to seconds, keeping its Kind,
            // so any fraction of a second is dropped.
            if (paymentEvent.OpenTime != null)
                result.OpenTime = new System.DateTime(paymentEvent.OpenTime.Value.Year, paymentEvent.OpenTime.Value.Month, paymentEvent.OpenTime.Value.Day, paymentEvent.OpenTime.Value.Hour, paymentEvent.OpenTime.Value.Minute, paymentEvent.OpenTime.Value.Second, paymentEvent.OpenTime.Value.Kind);

            WriteFields(result);
            return result;
        }

        /// <summary>
        /// Computes signed sums and VAT for an entry-based event and writes the entry's
        /// FixedVatSum. All figures start from the entry's cost less external discounts and are
        /// multiplied by mul, the sign of DishAmount (-1, 0 or 1). Storno lines therefore get
        /// negative sums, and a zero amount gives zero sums. Whether prices include VAT chooses
        /// between VAT extracted from the discounted cost and the excluded VAT from the orders
        /// service.
        /// </summary>
        private void RecomputeSums(
            IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
            IDishOrderEntryBuilder orderEntry,
            bool storno,
            IBaseOrder order,
            IOrderPrices orderPrices,
            decimal commonModifierUsageRate = decimal.One,
            bool isSecondaryCommonModifier = false)
        {
            int mul = Math.Sign(DishAmount);
            // Example: cost 100 with 10 of applied discount and a storno amount (mul -1) gives
            // -90.
            decimal discountedCostAfterExternalDiscount = (orderPrices[orderEntry].Cost -
                appliedDiscounts.GetDiscountSumFor(orderEntry)) * mul;
            decimal vatOfDiscountedCostAfterExternalDiscount = ServiceFactory.Instance.Orders.GetExcludedVatSumForOrderEntry(orderEntry, order, appliedDiscounts, orderPrices) * mul;

            // The VAT contained in the discounted cost at the Nds percent; it is used when prices
            // include VAT.
            decimal amountOfVatWithoutDiscount = MoneyUtils.GetVatSum(discountedCostAfterExternalDiscount, Nds);
            bool isVatIncluded = orderEntry.IsVatIncluded(order);

            // FixedVatSum is touched only for a full-rate item or for the secondary share of a
            // common modifier, so partial primary shares do not overwrite it. A storno adds its
            // VAT, which is negative when mul is -1, to the stored value; any other event replaces
            // it.
            if (commonModifierUsageRate == decimal.One || isSecondaryCommonModifier)
            {
                // актуализируем значения VAT для блюда, модификатора или бонуса
                orderEntry.FixedVatSum = storno
                    ? orderEntry.FixedVatSum + (isVatIncluded ? amountOfVatWithoutDiscount : vatOfDiscountedCostAfterExternalDiscount)
                    : isVatIncluded ? amountOfVatWithoutDiscount : vatOfDiscountedCostAfterExternalDiscount;
            }

            // The cost with VAT is scaled by the usage rate and rounded before the sign is
            // applied; the rounding helpers receive isSecondaryCommonModifier.
            DishSum =
                (orderPrices[orderEntry].CostWithVat * commonModifierUsageRate).CurrencySpecificMoneyRound(isSecondaryCommonModifier) * mul;
            // Included VAT goes through the fractional rounding helper, excluded VAT through the
            // regular one.
            NdsSum = isVatIncluded
                ? (amountOfVatWithoutDiscount * commonModifierUsageRate).CurrencySpecificFractionalMoneyRound(isSecondaryCommonModifier)
                : (vatOfDiscountedCostAfterExternalDiscount * commonModifierUsageRate).CurrencySpecificMoneyRound(isSecondaryCommonModifier);
            // When prices exclude VAT, the excluded VAT is added back. Example: a discounted cost
            // of 90 with 18 of excluded VAT gives 108 before rounding and sign.
            DishSumAfterDiscount =
                IsDeletionOrWriteoff ? 0m : isVatIncluded
                    ? (discountedCostAfterExternalDiscount * commonModifierUsageRate).CurrencySpecificMoneyRound(isSecondaryCommonModifier)
                    : ((discountedCostAfterExternalDiscount + vatOfDiscountedCostAfterExternalDiscount) * commonModifierUsageRate)
                    .CurrencySpecificMoneyRound(isSecondaryCommonModifier);
            // Deleted or written-off lines count the whole DishSum as discount and get no
            // increase. Otherwise the helper's flag is true for discounts and false for increases.
            DiscountSum =
                IsDeletionOrWriteoff
                    ? DishSum
                    : (appliedDiscounts.GetDiscountOrIncreaseSumFor(orderEntry, true) * commonModifierUsageRate)
                    .CurrencySpecificMoneyRound(isSecondaryCommonModifier) * mul;
            IncreaseSum = IsDeletionOrWriteoff
                ? 0
                : (appliedDiscounts.GetDiscountOrIncreaseSumFor(orderEntry, false) * commonModifierUsageRate)
                .CurrencySpecificMoneyRound(isSecondaryCommonModifier) * mul;
            NdsSumFiscal = 0m;

            // Write-off events drop VAT entirely, including the value just stored back on the
            // entry.
            if (zeroVat)
            {
                NdsSum = decimal.Zero;
                Nds = decimal.Zero;
                orderEntry.FixedVatSum = decimal.Zero;
            }

            // Добавляем Document в случае продажи с НДС и Fiscal в случае любого НДС в фискальном чеке
            bool splitVat = false;

            // Only RootOrderItemBuilder entries carry a guest id; other builders get null and skip
            // the per-guest branch.
            Guid? guestId = (orderEntry as RootOrderItemBuilder)?.GuestId;

            // Order-wide split VAT takes precedence over per-guest parameters. For deletions and
            // write-offs the VAT is subtracted from both DishSum and DiscountSum, which keeps them
            // equal. Otherwise DishSumAfterDiscount loses the computed VAT, and the other sums are
            // converted with GetSumWithoutVat at the current Nds.
            if (order.VatInvoiceParameters?.IsSplitVat == true)
            {
                // общие параметры выставления инвойсов и документов о продаже
                decimal vatSum = isVatIncluded ? amountOfVatWithoutDiscount : vatOfDiscountedCostAfterExternalDiscount;
                IsSplitVat = true;
                if (IsDeletionOrWriteoff)
                {
                    DiscountSum -= vatSum;
                    DishSum -= vatSum;
                }
                else
                {
                    DishSumAfterDiscount -= vatSum;
                    IncreaseSum = IncreaseSum.GetSumWithoutVat(Nds);
                    DishSum = DishSum.GetSumWithoutVat(Nds);
                    DiscountSum = DiscountSum.GetSumWithoutVat(Nds);
                }
                splitVat = true;
            }
            else if (order.PaymentSplitMode == PaymentSplitMode.FixedTotal && guestId != null)
            {
                // параметры выставления инвойсов и документов о продаже для гостя
                Services.Data.VatInvoiceParameters invoiceParameters = null;
                // Per-guest parameters apply only in FixedTotal split mode. A missing dictionary
                // or guest entry leaves invoiceParameters null, and nothing changes.
                order.DetailedVatInvoiceParameters?.TryGetValue(guestId.Value, out invoiceParameters);
                if (invoiceParameters?.IsSplitVat == true)
                {
                    IsSplitVat = true;
                    decimal vatSum = isVatIncluded ? amountOfVatWithoutDiscount : vatOfDiscountedCostAfterExternalDiscount;
                    if (!IsDeletionOrWriteoff)
                    {
                        DishSumAfterDiscount -= vatSum;
                        IncreaseSum = IncreaseSum.GetSumWithoutVat(Nds);
                        DishSum = DishSum.GetSumWithoutVat(Nds);
                        DiscountSum = DiscountSum.GetSumWithoutVat(Nds);
                    }
                    else
                    {
                        DiscountSum -= vatSum;
                        DishSum -= vatSum;
                    }
                    splitVat = true;
                }
            }

            // Nds and NdsSum are cleared only after the conversions above have used Nds, so this
            // step must stay last.
            if (splitVat)
            {
                Nds = decimal.Zero;
                NdsSum = decimal.Zero;
            }
        }

        /// <summary>
        /// Negates the value for storno; for example, Storno(true, 2) is -2.
        /// </summary>
        private static decimal Storno(bool storno, decimal value)
        {
            return storno ? -value : value;
        }

        /// <summary>
        /// True for a line with a removal type or one paid by a write-off document. It is evaluated
        /// on each read, so its result depends on how far construction has got.
        /// </summary>
        private bool IsDeletionOrWriteoff => RemovalType != null || DocumentPaymentType is IWriteoffPaymentType;

        /// <summary>
        /// A null entity gives a null id.
        /// </summary>
        private static Guid? GetServerEntityId(IServerEntity serverEntity)
        {
            return serverEntity?.Id;
        }

        /// <summary>
        /// Public entry to the private product-sum constructor. It repeats the argument checks and
        /// returns an event with a fresh Id on every call.
        /// </summary>
        public static ItemSaleEvent CreateItemSaleEventByDiscount(
            IBaseOrder order,
            IOrderPaymentEvent paymentEvent,
            bool storno,
            IProduct product,
            decimal sum,
            bool isServiceFee = false)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentEvent == null)
                throw new ArgumentNullException(nameof(paymentEvent));
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            return new ItemSaleEvent(order, paymentEvent, storno, product, sum, isServiceFee);
        }

        /// <summary>
        /// Returns a new T whose Id is set and whose other members keep their defaults, or null
        /// when no id is given.
        /// </summary>
        private static T CreateRmsEntityReference<T>(Guid? entityId)
            where T : Brarovo.Framework.Data.PersistedEntity, new()
        {
            if (entityId == null)
                return null;

            T reference = new T { Id = entityId.Value };
            return reference;
        }

        /// <summary>
        /// Text for diagnostics listing the main sums and deletion fields; it leaves out VAT, combo
        /// and tax data.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(ItemSaleEvent)}(sessionId={this.SessionId}"
                + $", date={this.Date}"
                + $", orderId={this.OrderId}"
                + $", dishInfo={this.Dish}"
                + $", printTime={this.PrintTime}"
                + $", deliverTime={this.DeliverTime}"
                + $", dishPrice={this.DishPrice}"
                + $", dishAmount={this.DishAmount}, "
                + $"dishSum={this.DishSum}"
                + $", discount={this.DiscountPercent}"
                + $", discountSum={this.DiscountSum}"
                + $", increase={this.IncreasePercent}"
                + $", increaseSum={this.IncreaseSum}"
                + $", dishSumAfterDiscount={this.DishSumAfterDiscount}, "
                + $"prechequeGuestNum={PrechequeGuestNum}"
                + $", deletionMethodId='{this.DeletionMethodId}'"
                + $", deletedWithWriteoff={this.DeletedWithWriteoff})";
        }
    }
}
