/*
 * Builds and persists one row per sold, deleted or written-off order line in the ItemSaleEvents
 * table, with LinqToDB column variants for SqlCe and SQLite, and converts that row into a
 * Brarovo.Data.ItemSaleEvent. Each public constructor takes a different order-line shape, checks
 * its arguments and then runs the field writers in a fixed order. Common fields from the order
 * entry come first, then fields from the root item, then fields for that shape, and RecomputeSums
 * runs last. RecomputeSums reads what the earlier writers set (DishAmount's sign, Nds,
 * RemovalType, DocumentPaymentType, zeroVat, LocalTaxInfo) and also writes FixedVatSum and
 * FixedAllTaxesSum back onto the order entry builder. Storno rows negate amounts and sums.
 * ConvertTo adds order-level data from the payment event and then calls WriteFields to copy every
 * field across.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;
using LinqToDB.Mapping;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Data {
    /// <summary>
    /// Mapped to the ItemSaleEvents table. Interface-typed references such as Dish or Waiter are
    /// stored as their id columns through MemberMapper, and Guid columns get a separate SQLite
    /// mapping.
    /// </summary>
    [Table(Name = "ItemSaleEvents")]
    [GenerateAdoNetHelpers]
    public sealed class ItemSaleEvent : BrarovoEvent, IItemSaleEvent {
        /// <summary>
        /// Read only by RecomputeSums, where true clears NdsSum, Nds and the entry's FixedVatSum.
        /// WriteCommonFieldsFromEventItem copies paymentEvent.IsWriteOff into it, and the
        /// removed-item constructor sets it to true.
        /// </summary>
        private bool zeroVat = false;
        /// <summary>
        /// Not a mapped column. IsDeletionOrWriteoff is true whenever this holds an
        /// IWriteoffPaymentType. WriteFields turns it into one of three transfer payment types,
        /// chosen by its runtime class.
        /// </summary>
        public IPaymentType DocumentPaymentType;

        /// <summary>
        /// Hides the base Id only to attach the primary-key mapping. In SQLite the Guid is stored
        /// as TEXT, and CreateFormat appends COLLATE NOCASE to the column definition, so
        /// comparisons of the Guid text ignore letter case.
        /// </summary>
        [Column(CanBeNull = false, IsPrimaryKey = true, DbType = "uniqueidentifier")]
        [Column(CanBeNull = false, IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public new Guid Id {
            get { return base.Id; }
            set { base.Id = value; }
        }

        /// <summary>
        /// Id of the order entry this row came from. Set from the entry by
        /// WriteCommonFieldsFromEventItem and from pastOrderItem.Id in the past-order constructor.
        /// The removed-item and discount constructors leave it as Guid.Empty.
        /// </summary>
        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid DishOrderEntryId { get; set; }

        /// <summary>
        /// Copied from the payment event's Date by every constructor, so all rows of one payment
        /// share the payment time rather than the time each line was added.
        /// </summary>
        [Column]
        public DateTime Date { get; set; }

        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid OrderId { get; set; }

        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid SessionId { get; set; }

        /// <summary>
        /// Holds the VAT rate as a percent: it is assigned from VatPercent fields and passed to
        /// GetPercentOfSum and GetVatSum. Both stores keep four decimal places.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Nds { get; set; }

        [Column]
        public bool NdsEnabled { get; set; }

        /// <summary>
        /// VAT amount of the line. RecomputeSums derives it from either the included or the
        /// excluded VAT sum, and it is set to 0 for write-offs, removed items and split-VAT rows.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal NdsSum { get; set; }

        /// <summary>
        /// Only the past-order constructor gives this a value. RecomputeSums always resets it to 0,
        /// and the other constructors leave it at 0.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal NdsSumFiscal { get; set; }

        /// <summary>
        /// Null means VAT inclusion was not determined. The removed-item constructor and discount
        /// rows that are not service fees leave it null.
        /// </summary>
        [Column]
        public bool? NdsInPrice { get; set; }

        /// <summary>
        /// Not mapped itself; it is persisted through LocalTaxInfoString, which shares the same
        /// database column name.
        /// </summary>
        public IOrderEntryLocalTax LocalTaxInfo { get; set; }

        /// <summary>
        /// Maps the column named LocalTaxInfo. Reading serializes the current LocalTaxInfo to XML
        /// text, or returns null when there is none. Writing treats null or an empty string as "no
        /// local taxes" and otherwise deserializes into the concrete OrderEntryLocalTax entity, so
        /// values loaded from the database always come back as that class.
        /// </summary>
        [Column(CanBeNull = true, DbType = "nvarchar(4000)", Name = "LocalTaxInfo")]
        public string LocalTaxInfoString {
            get {
                return LocalTaxInfo != null
                    ? Serializer.GetXmlText(LocalTaxInfo)
                    : null;
            }
            set {
                LocalTaxInfo = string.IsNullOrEmpty(value)
                    ? null
                    : Serializer.Deserialize<Entities.CashServerEntities.OrderEntryLocalTax>(value, true);
            }
        }

        /// <summary>
        /// The five LocalTaxNInPrice flags mirror whether local-tax slot N is included in the
        /// price. They are copied from LocalTaxInfo.GetTax(N) and stay null when there is no tax
        /// info or that slot is empty.
        /// </summary>
        [Column]
        public bool? LocalTax1InPrice { get; set; }

        [Column]
        public bool? LocalTax2InPrice { get; set; }

        [Column]
        public bool? LocalTax3InPrice { get; set; }

        [Column]
        public bool? LocalTax4InPrice { get; set; }

        [Column]
        public bool? LocalTax5InPrice { get; set; }

        /// <summary>
        /// Stored as the product id. The past-order constructor looks the product up again in
        /// ServerEntities; the other constructors take it from the order entry or the caller.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IProduct))]
        public IProduct Dish { get; set; }

        /// <summary>
        /// Copied from the entry's DishCustomName by the entry-based and removed-item constructors.
        /// The past-order and discount constructors leave it null.
        /// </summary>
        [Column(DbType = "nvarchar(4000)")]
        public string DishCustomName { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Comment { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string DeletionComment { get; set; }

        /// <summary>
        /// Set after CookingPlaceType by each constructor. The modifier and rate-schedule writers
        /// take it from the binding or the main item, so a modifier row can carry a different place
        /// than its main dish.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IRestaurantSection))]
        public IRestaurantSection CookingPlace { get; set; }

        /// <summary>
        /// Copied from the payment event, except in the past-order constructor, which always writes
        /// UNSAFE_OLD.
        /// </summary>
        [Column]
        public Brarovo.Data.SalesVersionCompatibility VersionCompatibility { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(ICookingPlaceType))]
        public ICookingPlaceType CookingPlaceType { get; set; }

        /// <summary>
        /// Null when the line has no product size. GetServerEntityId turns a missing size into null
        /// rather than Guid.Empty.
        /// </summary>
        [Column(CanBeNull = true)]
        [Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? ProductSizeId { get; set; }

        /// <summary>
        /// Set only by LoadPaymentSystemData for service items whose payment system is not null.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IAccount))]
        public IAccount PaymentSystemAccount { get; set; }

        /// <summary>
        /// For cooking items this is CookingStartTime; for time-pay services it is their PrintTime.
        /// Removed items and discount rows always have null.
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? PrintTime { get; set; }

        [Column(CanBeNull = true)]
        public DateTime? DeliverTime { get; set; }

        /// <summary>
        /// The unit price. Entry-based rows take it from orderPrices; discount rows take it from
        /// the signed sum; past-order rows take the product's current SalePrice.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal DishPrice { get; set; }

        /// <summary>
        /// Signed quantity. Storno makes it negative, and write-offs scale it by WriteoffRatio. Its
        /// sign drives every sign correction in RecomputeSums.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal DishAmount { get; set; }

        /// <summary>
        /// Quantity to be paid. Unlike DishAmount it is not scaled by the write-off ratio, so the
        /// two can differ on write-offs.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal PayableAmount { get; set; }

        /// <summary>
        /// Gross line sum before discounts. For entry-based rows RecomputeSums overwrites it after
        /// the constructor's other writers have run.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal DishSum { get; set; }

        /// <summary>
        /// Stored as a percent with two decimals where it is derived. Deletions and write-offs
        /// always carry 100.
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
        /// Net line sum after discounts. Deletions and write-offs get 0 from RecomputeSums; later
        /// adjustments leave it at 0 because of the non-zero check there.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal DishSumAfterDiscount { get; set; }

        /// <summary>
        /// The waiter of the order item when it has one, otherwise the waiter of the payment event.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IUser))]
        public IUser Waiter { get; set; }

        [Column]
        public int PrechequeGuestNum { get; set; }

        /// <summary>
        /// Id of the deletion method, taken from the root item, the modifier, or the fallback flyer
        /// deletion method. Null when nothing was deleted.
        /// </summary>
        [Column(DbType = "nvarchar(4000)")]
        public string DeletionMethodId { get; set; }

        /// <summary>
        /// A non-null value makes IsDeletionOrWriteoff true, which switches discount and sum
        /// handling to 100 percent discount.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IRemovalType))]
        public IRemovalType RemovalType { get; set; }

        /// <summary>
        /// Three states: null means not deleted, true means deleted with write-off, false means
        /// deleted without it. WriteFields maps these onto DishDeletionStatus values.
        /// </summary>
        [Column]
        public bool? DeletedWithWriteoff { get; set; }

        /// <summary>
        /// For modifier and rate-schedule rows this is the main dish of the parent sale event; for
        /// removed items it is the parent dish passed in.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IProduct))]
        public IProduct SoldWithDish { get; set; }

        /// <summary>
        /// Id of the parent sale event, or Guid.Empty when there is none. WriteFields sends
        /// Guid.Empty as null.
        /// </summary>
        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid SoldWithItem { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IStore))]
        public IStore SourceStore { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IStore))]
        public IStore DestinationStore { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(ITaxCategory))]
        public ITaxCategory TaxCategory { get; set; }
            
        /// <summary>
        /// Guid.Empty when the root item is not part of any combo.
        /// </summary>
        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ComboId { get; set; }

        /// <summary>
        /// Only the past-order constructor fills this, with the past order's PaymentEventId. All
        /// other paths set it to null.
        /// </summary>
        [Column]
        [Column(CanBeNull = true)]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? SourceEventId { get; set; }

        /// <summary>
        /// Combos for which IsRmsCombo is true store their SourceActionId here; other combos store
        /// ProgramId.
        /// </summary>
        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ComboProgramId { get; set; }

        [Column]
        public bool IsRmsCombo { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ComboName { get; set; }

        /// <summary>
        /// Combo amount, or 0 when the item is not in a combo.
        /// </summary>
        [Column]
        public int ComboAmount { get; set; }

        [Column(CanBeNull = true)]
        [Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? ComboSizeId { get; set; }

        /// <summary>
        /// Group of the combo that holds this root item; Guid.Empty outside combos.
        /// </summary>
        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ComboGroupId { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ComboGroupName { get; set; }

        /// <summary>
        /// Entry-based rows copy Dish.IsForPurchase. Discount rows set it from a sign mismatch
        /// between DishAmount and DishPrice. Removed items always get false.
        /// </summary>
        [Column]
        public bool BoughtFromCashdesk { get; set; }

        /// <summary>
        /// Not mapped. Only RecomputeSums sets it, in its split-VAT branches, and WriteFields
        /// passes it on as SplitVat.
        /// </summary>
        public bool IsSplitVat { get; set; }

        /// <summary>
        /// Leaves every property at its default, so whoever creates an instance this way has to
        /// fill the columns themselves.
        /// </summary>
        public ItemSaleEvent() {
        }

        /// <summary>
        /// Rebuilds a row from a stored past order with a fresh id. Products, cooking places and
        /// tax categories are looked up by id in ServerEntities. It does not call RecomputeSums, so
        /// the past item's sums, including NdsSumFiscal, are kept as given, only negated for
        /// storno.
        /// </summary>
        public ItemSaleEvent(Brarovo.Data.PastOrderItem pastOrderItem, Brarovo.Data.PastOrder pastOrder, IOrderPaymentEvent paymentEvent, bool storno = false)
            : base(Guid.NewGuid()) {
                VersionCompatibility = Brarovo.Data.SalesVersionCompatibility.UNSAFE_OLD;
                // The product comes from current server data, so DishPrice below is the product's
                // present SalePrice, not the price stored with the past item.
                var product = ServiceFactory.Instance.ServerEntities.Get<IProduct>(pastOrderItem.Product.Id);
                CookingPlaceType = product.CookingPlaceType;
                CookingPlace = ServiceFactory.Instance.ServerEntities.Get<IRestaurantSection>(pastOrderItem.CookingPlace.Id);
                Dish = product;
                OrderId = pastOrder.OrderId;
                SessionId = pastOrder.CafeSessionId;
                SourceEventId = pastOrder.PaymentEventId;
                // When the past item has no DiscountSums, DiscountSum stays 0 and the percent
                // calculation below is skipped.
                if(pastOrderItem.DiscountSums != null) {
                    DiscountSum = Storno(storno, pastOrderItem.DiscountSums.Sums.Sum(d => d.Value));
                }
                DishSumAfterDiscount = Storno(storno, pastOrderItem.SumWithDiscounts);
                DishSum = Storno(storno, pastOrderItem.SumWithoutDiscounts);
                DishPrice = product.SalePrice;
                DishAmount = Storno(storno, pastOrderItem.Amount);
                PayableAmount = Storno(storno, pastOrderItem.Amount);
                Waiter = paymentEvent.Waiter;
                PrintTime = pastOrderItem.PrintTime;
                DeliverTime = pastOrderItem.DeliverTime;
                Date = paymentEvent.Date;
                if(DiscountSum != decimal.Zero) {
                    // With DiscountSum 15 and DishSum 150 this gives 10.00. Storno negates both
                    // values, so the ratio stays positive. A zero DishSum with a non-zero discount
                    // would throw DivideByZeroException.
                    DiscountPercent = decimal.Round(DiscountSum / DishSum * 100, 2);
                }

                DishOrderEntryId = pastOrderItem.Id;
                Nds = pastOrderItem.VatRate;
                NdsSum = Storno(storno, pastOrderItem.VatSum);
                NdsSumFiscal = Storno(storno, pastOrderItem.NdsSumFiscal);
                NdsInPrice = pastOrderItem.VatInPrice;
                LocalTax1InPrice = pastOrderItem.LocalTax1InPrice;
                LocalTax2InPrice = pastOrderItem.LocalTax2InPrice;
                LocalTax3InPrice = pastOrderItem.LocalTax3InPrice;
                LocalTax4InPrice = pastOrderItem.LocalTax4InPrice;
                LocalTax5InPrice = pastOrderItem.LocalTax5InPrice;
                // TaxCategory is looked up only when the past item names one; otherwise it stays
                // null.
                if(pastOrderItem.TaxCategoryId != null) {
                    TaxCategory = ServiceFactory.Instance.ServerEntities.Get<ITaxCategory>((Guid) pastOrderItem.TaxCategoryId);
                }
        }

        /// <summary>
        /// Builds a row for a root dish entry. Its id comes from the entry's stored
        /// ItemSaleEventId, or is new for storno. The writer calls must stay in this order, because
        /// each later step reads or overwrites fields the earlier ones set.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, IDishOrderEntryBuilder item, IRootOrderItem rootItem,
            bool storno, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices,
            IOrderTaxes orderTaxes) : base(GetEventId(item, storno)) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (item == null) {
                throw new ArgumentNullException(nameof(item));
            }

            if (orderPrices == null) {
                throw new ArgumentNullException(nameof(orderPrices));
            }

            if (orderTaxes == null) {
                throw new ArgumentNullException(nameof(orderTaxes));
            }

            // The deletion method comes from the root item. rootItem is dereferenced here before
            // any of the writers run.
            WriteCommonFieldsFromEventItem(order, paymentEvent, item, rootItem, storno, rootItem.DeletionMethod, discounts, orderPrices,
                orderTaxes);
            WriteCommonFieldsFromBaseOrderItem(rootItem);
            // Overwrites the cooking place and type set earlier, and sets Comment, which the next
            // call appends to.
            WriteFieldsFromBaseOrderItem(rootItem);
            // Must run after Comment is set, because it appends the campaign description to the
            // existing comment.
            WriteBraratroCard5AdditionalInfo(item, order);
            // Runs last: it needs DishAmount's sign, Nds, zeroVat, LocalTaxInfo and the deletion
            // state from the writers above.
            RecomputeSums(discounts, item, storno, order, orderPrices, orderTaxes);
        }

        /// <summary>
        /// Builds a row for a modifier bound to a main cooking item. commonModifierUsageRate scales
        /// the amount, sums and local taxes, and isSecondaryCommonModifier selects the secondary
        /// event id and changes rounding and which fixed sums are written. mainSaleEvent has to be
        /// built first, because its Dish and Id become SoldWithDish and SoldWithItem.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, ICookingOrderItem mainItem,
            IChoiceBindingEntryBuilder eventItem, bool storno, ItemSaleEvent mainSaleEvent,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes, decimal commonModifierUsageRate = decimal.One, bool isSecondaryCommonModifier = false)
            : base(GetEventId(eventItem, storno, isSecondaryCommonModifier)) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentEvent == null) {
                throw new ArgumentNullException(nameof(paymentEvent));
            }

            if (mainItem == null) {
                throw new ArgumentNullException(nameof(mainItem));
            }

            if (eventItem == null) {
                throw new ArgumentNullException(nameof(eventItem));
            }

            if (mainSaleEvent == null) {
                throw new ArgumentNullException(nameof(mainSaleEvent));
            }

            if (orderPrices == null) {
                throw new ArgumentNullException(nameof(orderPrices));
            }

            if (orderTaxes == null) {
                throw new ArgumentNullException(nameof(orderTaxes));
            }

            // Unlike the dish constructor, the deletion method is the modifier's own, not the main
            // item's.
            WriteCommonFieldsFromEventItem(order, paymentEvent, eventItem, mainItem, storno, eventItem.DeletionMethod, discounts,
                orderPrices, orderTaxes, commonModifierUsageRate);
            // Print and serve times and payment-system data come from the main item, so a modifier
            // shares its parent's times.
            WriteCommonFieldsFromBaseOrderItem(mainItem);
            WriteFieldsFromChoiceBindingEntry(eventItem, mainSaleEvent, mainItem);
            RecomputeSums(discounts, eventItem, storno, order, orderPrices, orderTaxes, commonModifierUsageRate, isSecondaryCommonModifier);
        }

        /// <summary>
        /// Builds a row for a rate-schedule entry of a time-pay service item. mainSaleEvent is not
        /// checked here, and a null one simply leaves SoldWithDish and SoldWithItem unset.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, ITimePayServiceOrderItem mainItem,
            IRateScheduleEntryBuilder eventItem, bool storno, ItemSaleEvent mainSaleEvent,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
            : base(GetEventId(eventItem, storno)) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentEvent == null) {
                throw new ArgumentNullException(nameof(paymentEvent));
            }

            if (mainItem == null) {
                throw new ArgumentNullException(nameof(mainItem));
            }

            if (eventItem == null) {
                throw new ArgumentNullException(nameof(eventItem));
            }

            if (orderPrices == null) {
                throw new ArgumentNullException(nameof(orderPrices));
            }

            if (orderTaxes == null) {
                throw new ArgumentNullException(nameof(orderTaxes));
            }

            // The deletion method here is taken from the main service item.
            WriteCommonFieldsFromEventItem(order, paymentEvent, eventItem, mainItem, storno, mainItem.DeletionMethod, discounts, orderPrices, orderTaxes);
            WriteCommonFieldsFromBaseOrderItem(mainItem);
            WriteFieldsFromRateScheduleEntry(mainSaleEvent, mainItem);
            RecomputeSums(discounts, eventItem, storno, order, orderPrices, orderTaxes);
        }

        /// <summary>
        /// Builds a row for an item removed from the order. It sets every field directly from the
        /// removed item and does not call RecomputeSums, so sums stay unrounded and all VAT fields
        /// stay zero.
        /// </summary>
        public ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, IRemovedOrderItem item,
            IProduct parentDish) : base(GetEventId(item)) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentEvent == null) {
                throw new ArgumentNullException(nameof(paymentEvent));
            }

            if (item == null) {
                throw new ArgumentNullException(nameof(item));
            }

            Date = paymentEvent.Date;
            OrderId = paymentEvent.OrderId;
            Dish = item.Dish;
            DishCustomName = item.DishCustomName;
            DishPrice = item.Price;
            DishAmount = item.Amount;
            PayableAmount = item.Amount;
            DishSum = item.Cost;
            BoughtFromCashdesk = false;
            DeletionMethodId = null;
            DeletedWithWriteoff = false;
            DeletionComment = null;
            RemovalType = null;
            VersionCompatibility = paymentEvent.VersionCompatibility;
            // RemovalType was just set to null, and this constructor never sets
            // DocumentPaymentType, so IsDeletionOrWriteoff is false here and both the discount
            // percent and sum come out as 0.
            DiscountPercent = IsDeletionOrWriteoff ? 100 : 0;
            DiscountSum = IsDeletionOrWriteoff ? DishSum : 0;
            IncreasePercent = 0;
            IncreaseSum = 0;
            SessionId = paymentEvent.SessionId;
            ComboId = Guid.Empty;
            SourceEventId = null;
            ComboProgramId = Guid.Empty;
            IsRmsCombo = false;
            Waiter = item.Waiter != null ? item.Waiter : paymentEvent.Waiter;
            Nds = item.VatPercent;
            NdsSum = 0;
            NdsEnabled = false;
            NdsInPrice = null;
            // The VAT fields above are already zero. zeroVat only matters to RecomputeSums, which
            // this constructor does not run.
            zeroVat = true;
            LocalTax1InPrice = null;
            LocalTax2InPrice = null;
            LocalTax3InPrice = null;
            LocalTax4InPrice = null;
            LocalTax5InPrice = null;
            PrintTime = null;
            DeliverTime = null;
            Comment = item.Comment;
            // Null when the removed item has no size.
            ProductSizeId = GetServerEntityId(item.ProductSize);
            CookingPlaceType = item.CookingPlaceType;
            CookingPlace = item.CookingPlace;
            // When a parent dish is given, item.ParentId must have a value; otherwise .Value
            // throws InvalidOperationException.
            if (parentDish != null) {
                SoldWithDish = parentDish;
                SoldWithItem = item.ParentId.Value;
            }
            // The tax category is resolved from current configuration: the group's taxation system
            // for this cooking place type and order type, then the price list's category for the
            // dish and size.
            var taxationSystem = ServiceFactory.Instance.Config.Group.Current.GetTaxationSystem(CookingPlaceType,
                order.OrderType);
            TaxCategory = ServiceFactory.Instance.PriceList.GetTaxCategory(item.Dish,
                item.ProductSize, order.OrderType, taxationSystem);
        }

        /// <summary>
        /// Builds a one-unit row carrying a monetary amount, such as a discount or a service fee,
        /// with a fresh id. It is reached only through CreateItemSaleEventByDiscount. Tax fields
        /// are computed only when isServiceFee is true.
        /// </summary>
        private ItemSaleEvent(IBaseOrder order, IOrderPaymentEvent paymentEvent, bool storno, IProduct product,
            decimal sum, bool isServiceFee = false) : base(Guid.NewGuid()) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentEvent == null) {
                throw new ArgumentNullException(nameof(paymentEvent));
            }

            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Date = paymentEvent.Date;
            OrderId = paymentEvent.OrderId;
            Dish = product;
            // The quantity is always one unit: 1, or -1 for storno.
            DishAmount = PayableAmount = Storno(storno, decimal.One);
            // Price, sum and sum after discount all equal the signed amount. For example, sum 50
            // with storno gives -50 for all three and DishAmount -1.
            DishSum = DishSumAfterDiscount = DishPrice = sum * Storno(storno, decimal.One);
            // True when the signs of amount and price differ; zero counts as non-negative. A sum
            // of -50 without storno gives amount 1 and price -50, which differ, so the result is
            // true. A sum of 50 with storno gives -1 and -50, which match, so the result is false.
            BoughtFromCashdesk = ((DishAmount >= 0) == (DishPrice >= 0)) == false;
            DeletionMethodId = null;
            DeletedWithWriteoff = null;
            DeletionComment = null;
            RemovalType = null;
            VersionCompatibility = paymentEvent.VersionCompatibility;
            DocumentPaymentType = paymentEvent.DocumentPaymentType;
            IncreasePercent = DiscountPercent = 0;
            IncreaseSum = DiscountSum = 0;
            SessionId = paymentEvent.SessionId;
            ComboId = Guid.Empty;
            SourceEventId = null;
            ComboProgramId = Guid.Empty;
            IsRmsCombo = false;
            Waiter = paymentEvent.Waiter;
            CookingPlaceType = product.CookingPlaceType;
            // Uses the first element of the tuple that GetCookingPlace returns. The result is null
            // when the product has no cooking place type.
            CookingPlace = CookingPlaceType?.GetCookingPlace(paymentEvent.RestaurantSection, product).Item1;
            NdsInPrice = null;
            LocalTax1InPrice = null;
            LocalTax2InPrice = null;
            LocalTax3InPrice = null;
            LocalTax4InPrice = null;
            LocalTax5InPrice = null;
            if (isServiceFee) {
                // Without a cooking place type no taxation system is passed, and the price list
                // picks the tax category from the product and order type alone.
                var taxationSystem = product.CookingPlaceType != null
                    ? ServiceFactory.Instance.Config.Group.Current.GetTaxationSystem(product.CookingPlaceType, order.OrderType)
                    : null;
                TaxCategory = ServiceFactory.Instance.PriceList.GetTaxCategory(product, null, order.OrderType,
                    taxationSystem);
                // VAT is reported as enabled only when an NDS account is configured.
                NdsEnabled = FrontCorporatedProperties.Instance.NdsAccount != null;
                // Write-off payments carry no VAT, but the tax category resolved above is kept.
                if (paymentEvent.IsWriteOff) {
                    Nds = 0;
                    NdsSum = 0;
                } else {
                    Nds = TaxCategory?.VatPercent ?? 0;
                    // When VAT is included in the price, the VAT share is taken out of DishSum.
                    // Otherwise the rate is applied on top of DishSum and the result is rounded
                    // with the currency rules.
                    NdsSum = order.IsTaxIncluded(OrderTaxTypeIncluded.Vat)
                        ? DishSum.GetVatSum(Nds)
                        : CurrencyHelper.CurrencySpecificMoneyRound(DishSum.GetPercentOfSum(Nds), false);
                    NdsInPrice = order.IsTaxIncluded(OrderTaxTypeIncluded.Vat);
                    // This constructor never sets LocalTaxInfo, so these flags evaluate to null
                    // here.
                    LocalTax1InPrice = LocalTaxInfo?.GetTax(1)?.LocalTax.IncludedInPrice;
                    LocalTax2InPrice = LocalTaxInfo?.GetTax(2)?.LocalTax.IncludedInPrice;
                    LocalTax3InPrice = LocalTaxInfo?.GetTax(3)?.LocalTax.IncludedInPrice;
                    LocalTax4InPrice = LocalTaxInfo?.GetTax(4)?.LocalTax.IncludedInPrice;
                    LocalTax5InPrice = LocalTaxInfo?.GetTax(5)?.LocalTax.IncludedInPrice;
                }
            } else {
                // Plain discount rows carry no tax category and no VAT.
                TaxCategory = null;
                NdsEnabled = false;
                Nds = 0;
                NdsSum = 0;
            }
            PrintTime = null;
            DeliverTime = null;
            Comment = null;
            ProductSizeId = null;
        }

        /// <summary>
        /// A root entry must already carry a pre-assigned ItemSaleEventId, or an ArgumentException
        /// is thrown. A normal row reuses that id, so the same entry always maps to the same row
        /// id. A storno row gets a new Guid, so it never collides with the row it reverses.
        /// </summary>
        private static Guid GetEventId(IDishOrderEntry eventItem, bool storno) {
            if (eventItem == null) {
                throw new ArgumentNullException(nameof(eventItem));
            }
            if (eventItem.ItemSaleEventId == Guid.Empty) {
                throw new ArgumentException(
                    $"BaseOrderEntry with id {eventItem.Id} has empty ItemSaleEventId. Run upgrade tool for orders upgrade.",
                    nameof(eventItem));
            }
            return storno
                ? Guid.NewGuid()
                : eventItem.ItemSaleEventId;
        }

        /// <summary>
        /// Same rule as the entry overload. In addition, a secondary common modifier uses
        /// ItemSaleEventIdSecondary, which must have a value, or .Value throws.
        /// </summary>
        private static Guid GetEventId(IChoiceBindingEntry eventItem, bool storno, bool isSecondaryCommonModifier) {
            if (eventItem == null) {
                throw new ArgumentNullException(nameof(eventItem));
            }
            if (eventItem.ItemSaleEventId == Guid.Empty) {
                throw new ArgumentException(
                    $"BaseOrderEntry with id {eventItem.Id} has empty ItemSaleEventId. Run upgrade tool for orders upgrade.",
                    nameof(eventItem));
            }
            if (storno) {
                return Guid.NewGuid();
            }
            return !isSecondaryCommonModifier
                ? eventItem.ItemSaleEventId
                : eventItem.ItemSaleEventIdSecondary.Value;
        }

        /// <summary>
        /// Removed items have no storno variant. The id is the stored one, or the secondary one for
        /// a secondary common modifier.
        /// </summary>
        private static Guid GetEventId(IRemovedOrderItem eventItem) {
            if (eventItem == null) {
                throw new ArgumentNullException(nameof(eventItem));
            }
            if (eventItem.ItemSaleEventId == Guid.Empty) {
                throw new ArgumentException(
                    $"RemovedOrderItem with id {eventItem.RemovedOrderItemId} has empty ItemSaleEventId.",
                    nameof(eventItem));
            }
            return !eventItem.IsSecondaryCommonModifier
                ? eventItem.ItemSaleEventId
                : eventItem.ItemSaleEventIdSecondary.Value;
        }

        /// <summary>
        /// Comment and product size are taken only from cooking items; a cooking item with no
        /// comment object gives a null Comment. The cooking place and type from the root item
        /// replace whatever was set before.
        /// </summary>
        private void WriteFieldsFromBaseOrderItem(IRootOrderItem orderItem) {
            if (orderItem is ICookingOrderItem cookingOrderItem) {
                Comment = cookingOrderItem.Comment?.Comment;
                ProductSizeId = GetServerEntityId(cookingOrderItem.ProductSize);
            }
            this.CookingPlaceType = orderItem.CookingPlaceType;
            this.CookingPlace = orderItem.CookingPlace;
        }

        /// <summary>
        /// Appends "/ic5/" and the JSON description of the campaigns applied to this entry, but
        /// only when the config flag is on and campaigns match. If the combined text would exceed
        /// 255 characters, the whole append is dropped and Comment is left as it was. A null
        /// Comment concatenates as empty, giving "/ic5/" followed by the JSON.
        /// </summary>
        private void WriteBraratroCard5AdditionalInfo(
            IDishOrderEntry item,
            IBaseOrder order) {
            if (item == null) {
                throw new ArgumentNullException(nameof(item));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (!ServiceFactory.Instance.Config.CashServerConfig.EnableAppliedBraratroCard5CampaignsToItemSaleEventFlush) {
                return;
            }

            var appliedCampaignsStr = GetAppliedBraratroCard5CampaignsDescription(
                orderItem: item,
                order: order
            );
            if (appliedCampaignsStr != null) {
                var newComment = Comment + "/ic5/" + appliedCampaignsStr;
                if (newComment.Length <= 255) {
                    Comment = newComment;
                }
            }
        }

        /// <summary>
        /// Contract for the JSON written into the comment; each campaign is serialized as an object
        /// with the members Id and Name.
        /// </summary>
        [DataContract]
        private sealed class AppliedBraratroCard5CampaignInfo {
            [DataMember(Name = "Id")]
            public Guid Id { get; set; }

            [DataMember(Name = "Name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Collects, from all BraratroCardDiscountItem discounts of the order, the applied
        /// campaigns whose OrderItems contain this entry's id. Returns them as a JSON array, or
        /// null when the order has no such discount or no campaign touches the entry. A campaign
        /// listed under two discount items appears twice.
        /// </summary>
        private static string GetAppliedBraratroCard5CampaignsDescription(
            IDishOrderEntry orderItem,
            IBaseOrder order) {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            var braratroCardDiscountItemList = order.Discounts.Items
                .OfType<BraratroCardDiscountItem>()
                .ToList();
            if (braratroCardDiscountItemList.IsEmpty()) {
                return null;
            }
            var campaignsInfoList = braratroCardDiscountItemList
                .SelectMany(d => d.AppliedBraratroCard5Campaigns)
                .Where(campaign => campaign.OrderItems.Contains(orderItem.Id))
                .Select(campaign => new AppliedBraratroCard5CampaignInfo {
                    Id = campaign.Id,
                    Name = campaign.Name,
                })
                .ToList();
            if (campaignsInfoList.Count > 0) {
                // The serializer is created for List<AppliedBraratroCard5CampaignInfo>, the
                // runtime type of the list.
                var serializer = new DataContractJsonSerializer(campaignsInfoList.GetType());
                using (var memoryStream = new MemoryStream())
                using (var streamReader = new StreamReader(memoryStream, Encoding.UTF8)) {
                    serializer.WriteObject(memoryStream, campaignsInfoList);
                    // DataContractJsonSerializer writes UTF-8, so the stream is rewound and read
                    // back with a UTF-8 reader to get the JSON string.
                    memoryStream.Position = 0;
                    return streamReader.ReadToEnd();
                }
            }
            return null;
        }

        /// <summary>
        /// The bound product is taken from whichever case the binding holds, and its size is
        /// coerced against the main item's size. The row's ProductSizeId therefore reflects the
        /// size that applies to the modifier.
        /// </summary>
        private void WriteFieldsFromChoiceBindingEntry(IChoiceBindingEntry choiceBindingEntry,
            ItemSaleEvent mainSaleEvent, ICookingOrderItem mainItem) {
            ProductSizeId = GetServerEntityId(choiceBindingEntry.GetBinding()
                    .Case(
                        x => x.Product,
                        x => x.Product)
                    .CoerceProductSize(mainItem.ProductSize));
            CookingPlaceType = choiceBindingEntry.GetCookingPlaceType();
            CookingPlace = choiceBindingEntry.GetCookingPlace();
            SoldWithDish = mainSaleEvent.Dish;
            SoldWithItem = mainSaleEvent.Id;
        }

        /// <summary>
        /// The cooking place comes from the main service item. A null mainSaleEvent leaves the row
        /// without a parent link.
        /// </summary>
        private void WriteFieldsFromRateScheduleEntry(ItemSaleEvent mainSaleEvent, IRootOrderItem mainItem) {
            CookingPlaceType = mainItem.CookingPlaceType;
            CookingPlace = mainItem.CookingPlace;
            if (mainSaleEvent != null) {
                SoldWithDish = mainSaleEvent.Dish;
                SoldWithItem = mainSaleEvent.Id;
            }
        }

        /// <summary>
        /// For service items, payment-system data overrides Nds. Cooking items supply both print
        /// and serve times, while time-pay service items supply only the print time.
        /// </summary>
        private void WriteCommonFieldsFromBaseOrderItem(IRootOrderItem orderItem) {
            if (orderItem is IServiceOrderItem serviceOrderItem) {
                LoadPaymentSystemData(serviceOrderItem.PaymentSystem);
            }

            if (orderItem is ICookingOrderItem cookingOrderItem) {
                PrintTime = cookingOrderItem.CookingStartTime;
                DeliverTime = cookingOrderItem.ServeTime;
            } else if (orderItem is ITimePayServiceOrderItem timePayServiceOrderItem) {
                PrintTime = timePayServiceOrderItem.PrintTime;
            }
        }

        /// <summary>
        /// Runs after WriteCommonFieldsFromEventItem, so a payment system's Nds replaces the
        /// entry's FixedVat rate. A null payment system changes nothing.
        /// </summary>
        private void LoadPaymentSystemData(IPaymentSystem paymentSystem) {
            if (paymentSystem != null) {
                PaymentSystemAccount = paymentSystem.Account;
                Nds = paymentSystem.Nds;
            }
        }

        /// <summary>
        /// Fills fields shared by all entry-based rows: identity, price, quantity, deletion state,
        /// discount percents, combo membership, waiter, VAT rate and local taxes. Steps depend on
        /// each other. The deletion method must be set before IsDeletionOrWriteoff is read, and
        /// storno is applied before the write-off ratio.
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
            IOrderTaxes orderTaxes,
            decimal commonModifierUsageRate = decimal.One) {
            Date = paymentEvent.Date;
            OrderId = paymentEvent.OrderId;
            DishOrderEntryId = orderEntry.Id;
            Dish = orderEntry.Dish;
            DishCustomName = orderEntry.DishCustomName;
            // orderPrices is indexed by the entry. The unit price is not negated for storno; only
            // the amounts are.
            DishPrice = orderPrices[orderEntry].Price;
            // Quantity 2, rate 0.5, storno gives -1. With the default rate 1 only the storno sign
            // applies.
            DishAmount = Storno(storno, orderEntry.Amount * commonModifierUsageRate);
            BoughtFromCashdesk = orderEntry.Dish.IsForPurchase;
            PayableAmount =
                Storno(storno, orderPrices[orderEntry].PayableAmount * commonModifierUsageRate);
            SourceEventId = null;
            TaxCategory = orderTaxes[orderEntry].TaxCategory;
            // When the caller gives no deletion method, the discount service may still give a
            // flyer deletion method for this entry. If neither exists, the four deletion fields
            // below become null and the row counts as not deleted.
            var deletionMethod = deletionMethodSource ?? ServiceFactory.Instance.Discounts
                .GetFlyerDeletionMethod(order, orderEntry);
            DeletionMethodId = deletionMethod?.Id;
            DeletedWithWriteoff = deletionMethod?.ShouldWriteoff;
            DeletionComment = deletionMethod?.Comment;
            RemovalType = deletionMethod?.RemovalType;
            VersionCompatibility = paymentEvent.VersionCompatibility;
            // The document payment type and destination store are copied only for rows not marked
            // as deleted. A deleted row therefore cannot become a write-off through the payment
            // type.
            if (paymentEvent.DocumentPaymentType != null
                && DeletedWithWriteoff == null) {
                DocumentPaymentType = paymentEvent.DocumentPaymentType;
                DestinationStore = paymentEvent.WriteoffStore;
            }
            if (paymentEvent.IsWriteOff) {
                // Only DishAmount is scaled: quantity 4 with ratio 0.25 becomes 1, while
                // PayableAmount keeps 4 before the ratio is applied.
                DishAmount *= paymentEvent.WriteoffRatio;
            }
            // Deleted and written-off rows are recorded as fully discounted with no increase;
            // RecomputeSums then sets DiscountSum equal to DishSum for them.
            if (IsDeletionOrWriteoff) {
                DiscountPercent = 100;
                IncreasePercent = 0;
            } else {
                DiscountPercent = orderEntry.GetDiscountPercent(discounts, orderPrices);
                IncreasePercent = orderEntry.GetIncreasePercent(discounts, orderPrices);
            }
            SessionId = paymentEvent.SessionId;
            // Single throws unless exactly one group of the combo maps to this root item's id. A
            // combo that lists the item twice, or not at all, fails here.
            var orderCombo = orderItem.TryGetCombo(order);
            ComboId = orderCombo?.Id ?? Guid.Empty;
            IsRmsCombo = orderCombo?.IsRmsCombo ?? false;
            ComboProgramId = orderCombo == null
                ? Guid.Empty
                : orderCombo.IsRmsCombo
                    ? orderCombo.SourceActionId
                    : orderCombo.ProgramId;
            ComboName = orderCombo?.Name;
            ComboAmount = orderCombo?.Amount ?? 0;
            ComboSizeId = orderCombo?.Size?.Id;
            ComboGroupId = orderCombo?.OrderRootItemsByGroups.Single(i => i.Value == orderItem.Id).Key.GroupId ?? Guid.Empty;
            ComboGroupName = orderCombo?.OrderRootItemsByGroups.Single(i => i.Value == orderItem.Id).Key.GroupName;
            IsRmsCombo = orderCombo?.IsRmsCombo ?? false;
            Waiter = orderItem.Waiter != null ? orderItem.Waiter : paymentEvent.Waiter;
            // A missing FixedVat gives rate 0. LoadPaymentSystemData may replace it later for
            // service items.
            Nds = orderEntry.FixedVat.GetValueOrDefault(0);
            NdsEnabled = (FrontCorporatedProperties.Instance.NdsAccount != null);
            zeroVat = paymentEvent.IsWriteOff;
            // For a partial modifier usage, the fixed local taxes are rescaled by the same rate as
            // the amount. A null FixedLocalTaxes leaves LocalTaxInfo null.
            if (commonModifierUsageRate != decimal.One) {
                LocalTaxInfo = orderEntry.FixedLocalTaxes?.SetAmount(orderEntry.FixedLocalTaxes.Amount * commonModifierUsageRate);
            } else {
                LocalTaxInfo = orderEntry.FixedLocalTaxes;
            }
        }

        /// <summary>
        /// Copies the state to the transfer object. Interface references are cast to the concrete
        /// entity classes before NullSafeConvertTo, so a null reference passes through as null,
        /// while a reference of another implementing class throws InvalidCastException.
        /// </summary>
        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination) {
            base.WriteFields(destination);
            var itemSaleEvent = (Brarovo.Data.ItemSaleEvent) destination;
            itemSaleEvent.Date = Date;
            itemSaleEvent.OrderId = OrderId;
            itemSaleEvent.PrintTime = PrintTime;
            itemSaleEvent.DeliverTime = DeliverTime;
            // IncomeSupplier below is also null when Dish is null, because of the ?. chain.
            itemSaleEvent.DishInfo = ((Product) Dish).NullSafeConvertTo<Brarovo.Data.Product>();
            itemSaleEvent.IncomeSupplier = ((User) Dish?.InvoiceSupplier)?.NullSafeConvertTo<Brarovo.Data.User>();
            itemSaleEvent.DishPrice = DishPrice;
            itemSaleEvent.DishAmount = DishAmount;
            itemSaleEvent.PayableAmount = PayableAmount;
            itemSaleEvent.DishSum = DishSum;
            itemSaleEvent.Comment = Comment;
            itemSaleEvent.DeletionComment = DeletionComment;
            // The size is sent as a bare reference holding only its id, or null when there is no
            // size.
            itemSaleEvent.DishSize = CreateRmsEntityReference<Brarovo.Data.ProductSize>(ProductSizeId);
            itemSaleEvent.NdsSumFiscal = NdsSumFiscal;
            // The percent fields map to the transfer's Discount and Increase, and
            // DishSumAfterDiscount maps to DishDiscountSum further down.
            itemSaleEvent.Discount = DiscountPercent;
            itemSaleEvent.DiscountSum = DiscountSum;
            itemSaleEvent.NdsEnabled = NdsEnabled;
            itemSaleEvent.NdsSum = NdsSum;
            itemSaleEvent.Nds = Nds;
            itemSaleEvent.NdsInPrice = NdsInPrice;
            itemSaleEvent.LocalTaxInfo1 = ((Entities.CashServerEntities.LocalTaxInfo) LocalTaxInfo?.GetTax(1)).NullSafeConvertTo<Brarovo.Data.LocalTaxInfo>();
            itemSaleEvent.LocalTaxInfo2 = ((Entities.CashServerEntities.LocalTaxInfo) LocalTaxInfo?.GetTax(2)).NullSafeConvertTo<Brarovo.Data.LocalTaxInfo>();
            itemSaleEvent.LocalTaxInfo3 = ((Entities.CashServerEntities.LocalTaxInfo) LocalTaxInfo?.GetTax(3)).NullSafeConvertTo<Brarovo.Data.LocalTaxInfo>();
            itemSaleEvent.LocalTaxInfo4 = ((Entities.CashServerEntities.LocalTaxInfo) LocalTaxInfo?.GetTax(4)).NullSafeConvertTo<Brarovo.Data.LocalTaxInfo>();
            itemSaleEvent.LocalTaxInfo5 = ((Entities.CashServerEntities.LocalTaxInfo) LocalTaxInfo?.GetTax(5)).NullSafeConvertTo<Brarovo.Data.LocalTaxInfo>();
            itemSaleEvent.LocalTax1InPrice = LocalTax1InPrice;
            itemSaleEvent.LocalTax2InPrice = LocalTax2InPrice;
            itemSaleEvent.LocalTax3InPrice = LocalTax3InPrice;
            itemSaleEvent.LocalTax4InPrice = LocalTax4InPrice;
            itemSaleEvent.LocalTax5InPrice = LocalTax5InPrice;
            itemSaleEvent.Increase = IncreasePercent;
            itemSaleEvent.IncreaseSum = IncreaseSum;
            itemSaleEvent.DishDiscountSum = DishSumAfterDiscount;
            itemSaleEvent.Waiter = ((User) Waiter).NullSafeConvertTo<Brarovo.Data.User>();
            itemSaleEvent.PrechequeGuestNum = PrechequeGuestNum;
            itemSaleEvent.DeletionMethodId = DeletionMethodId;
            itemSaleEvent.SourceEventId = SourceEventId;
            itemSaleEvent.RemovalType = ((Entities.CashServerEntities.RemovalType) RemovalType).NullSafeConvertTo<Brarovo.Data.RemovalType>();
            itemSaleEvent.PaymentSystemAccount = ((Account) PaymentSystemAccount).NullSafeConvertTo<Brarovo.Data.Account>();
            // null gives NOT_DELETED, true gives DELETED_WITH_WRITEOFF, and false gives
            // DELETED_WITHOUT_WRITEOFF.
            itemSaleEvent.DeletedWithWriteoff =
                DeletedWithWriteoff == true
                    ? Brarovo.Data.DishDeletionStatus.DELETED_WITH_WRITEOFF
                    : DeletedWithWriteoff == null
                        ? Brarovo.Data.DishDeletionStatus.NOT_DELETED
                        : Brarovo.Data.DishDeletionStatus.DELETED_WITHOUT_WRITEOFF;
            itemSaleEvent.SoldWithDish = ((Product) SoldWithDish).NullSafeConvertTo<Brarovo.Data.Product>();
            itemSaleEvent.CookingPlace = ((RestaurantSection) CookingPlace).NullSafeConvertTo<Brarovo.Data.RestaurantSection>();
            itemSaleEvent.CookingPlaceType = ((CookingPlaceType) this.CookingPlaceType).NullSafeConvertTo<Brarovo.Data.CookingPlaceType>();
            // Guid.Empty means "no parent" and is sent as null.
            itemSaleEvent.SoldWithItem = SoldWithItem != Guid.Empty ? SoldWithItem : new Guid?();
            itemSaleEvent.TaxCategory = ((Entities.CashServerEntities.TaxCategory) TaxCategory).NullSafeConvertTo<Brarovo.Data.TaxCategory>();
            itemSaleEvent.VersionCompatibility = VersionCompatibility;
            itemSaleEvent.SplitVat = IsSplitVat;
            // Only these three runtime classes are recognized; any other payment type, or null,
            // leaves WriteoffPaymentType null. The transfer objects carry just the id.
            Brarovo.Data.PaymentType documentPaymentType = null;
            if (DocumentPaymentType is Brarovo.CashServer.PaymentSystem.WriteoffPaymentType)
                documentPaymentType = new Brarovo.Data.WriteoffPaymentType { Id = DocumentPaymentType.Id };
            else if (DocumentPaymentType is Brarovo.CashServer.PaymentSystem.ConfigurablePaymentType)
                documentPaymentType = new Brarovo.Data.ConfigurablePaymentType { Id = DocumentPaymentType.Id };
            else if (DocumentPaymentType is Brarovo.CashServer.PaymentSystem.CreditPaymentType)
                documentPaymentType = new Brarovo.Data.CreditPaymentType { Id = DocumentPaymentType.Id };
            itemSaleEvent.WriteoffPaymentType = documentPaymentType;
            itemSaleEvent.Store = ((Entities.CashServerEntities.Store) SourceStore).NullSafeConvertTo<Brarovo.Data.Store>();
            itemSaleEvent.StoreTo = ((Entities.CashServerEntities.Store) DestinationStore).NullSafeConvertTo<Brarovo.Data.Store>();
        }

        /// <summary>
        /// Builds the transfer event. Order-level data (banquet flag, session, section, order and
        /// table numbers, discount sums for this row) comes from the converted payment event, and
        /// WriteFields copies the row's own fields afterwards.
        /// </summary>
        public Brarovo.Data.ItemSaleEvent ConvertTo(Brarovo.Data.OrderPaymentEvent paymentEvent, OrderDiscountsData discountsData) {
            var result = new Brarovo.Data.ItemSaleEvent {
                OrderBanquet = paymentEvent.IsBanquet,
                Session = paymentEvent.Session,
                RestaurantSection = paymentEvent.RestaurantSection,
                OrderNum = paymentEvent.OrderNum,
                TableNum = paymentEvent.TableNum,
                DiscountSums = discountsData.GetDiscountsSumsFor(this),
                BoughtFromCashdesk = BoughtFromCashdesk
            };
            // OpenTime is rebuilt down to whole seconds and keeps its Kind. For example,
            // 12:30:45.678 becomes 12:30:45.
            if (paymentEvent.OpenTime != null)
                result.OpenTime = new DateTime(paymentEvent.OpenTime.Value.Year, paymentEvent.OpenTime.Value.Month,
                    paymentEvent.OpenTime.Value.Day, paymentEvent.OpenTime.Value.Hour, paymentEvent.OpenTime.Value.Minute, paymentEvent.OpenTime.Value.Second,
                    paymentEvent.OpenTime.Value.Kind);

            WriteFields(result);

            return result;
        }

        /// <summary>
        /// Recomputes sums and taxes for entry-based rows once all other fields are set. It builds
        /// DishSum, NdsSum, DishSumAfterDiscount, DiscountSum and IncreaseSum from orderTaxes and
        /// the applied discounts. It stores the entry's fixed VAT sums, removes local taxes
        /// included in the price, clears VAT for write-offs, and for split-VAT invoices converts
        /// sums to net amounts and returns early.
        /// </summary>
        private void RecomputeSums(
            IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
            IDishOrderEntryBuilder orderEntry,
            bool storno,
            IBaseOrder order,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            decimal commonModifierUsageRate = decimal.One,
            bool isSecondaryCommonModifier = false) {

            // The sign of DishAmount is -1 for storno or negative quantities, 1 otherwise, and 0
            // for a zero quantity. A zero quantity makes every sign-multiplied sum below 0.
            var sign = Math.Sign(DishAmount);
            var costWithVat = orderTaxes[orderEntry].CostWithVat * sign;
            var totalExcludedTax = ServiceFactory.Instance.Orders.GetExcludedTaxSumForOrderEntryIncludingDiscount(orderEntry, order, orderPrices, orderTaxes, withAllTaxes: false) * sign;
            var withoutDiscountTotalExcludedTax = ServiceFactory.Instance.Orders.GetExcludedTaxSumForOrderEntry(
                orderEntry,
                order,
                orderPrices,
                orderTaxes,
                withAllTaxes: true) * sign;
            // VAT contained in costWithVat at rate Nds. When the entry has fixed local taxes,
            // their VAT total is used instead.
            var excludedVatSum = MoneyUtils.GetVatSum(costWithVat, Nds);
            if (orderEntry.FixedLocalTaxes != null) {
                excludedVatSum = orderEntry.FixedLocalTaxes.Vat.Total;
            }

            var isTaxIncluded = orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat);
            // The entry's fixed sums are written when the rate is 1 or the row is a secondary
            // common modifier; a primary row with a partial rate skips them. For storno the new
            // signed amount is added to the stored value instead of replacing it.
            if (!(commonModifierUsageRate != decimal.One & !isSecondaryCommonModifier)) {
                orderEntry.FixedVatSum = !storno ? (isTaxIncluded ? excludedVatSum : totalExcludedTax) : orderEntry.FixedVatSum + (isTaxIncluded ? excludedVatSum : totalExcludedTax);
                if (orderTaxes[orderEntry].LocalTaxes != null) {
                    orderEntry.FixedAllTaxesSum = !storno ? withoutDiscountTotalExcludedTax : orderEntry.FixedAllTaxesSum + withoutDiscountTotalExcludedTax;
                }
            }

            // Base before discounts. For example, CostWithoutDiscounts 90 plus DiscountSum 10
            // gives 100. With VAT included, vatRate is 0, so DishSum becomes 100 at rate 1, or
            // -100 when the sign is -1.
            var totalWithoutDiscounts = orderTaxes[orderEntry].CostWithoutDiscounts + orderTaxes[orderEntry].DiscountSum;
            // Despite its name, vatRate is a money amount: the VAT added on top when VAT is not in
            // the price. It stays 0 when VAT is included.
            var vatRate = !isTaxIncluded ? CurrencyHelper.CurrencySpecificFractionalMoneyRound((totalWithoutDiscounts).GetPercentOfSum(Nds), isSecondaryCommonModifier) : 0;
            DishSum = CurrencyHelper.CurrencySpecificMoneyRound((totalWithoutDiscounts + vatRate) * commonModifierUsageRate, isSecondaryCommonModifier) * sign;

            NdsInPrice = isTaxIncluded;
            // Included VAT uses the VAT extracted above; excluded VAT uses the excluded-tax total.
            // Both are scaled by the usage rate and rounded.
            NdsSum = isTaxIncluded ? CurrencyHelper.CurrencySpecificFractionalMoneyRound(excludedVatSum * commonModifierUsageRate, isSecondaryCommonModifier) : CurrencyHelper.CurrencySpecificMoneyRound(totalExcludedTax * commonModifierUsageRate, isSecondaryCommonModifier);
            // Deleted and written-off rows have nothing left after discount.
            DishSumAfterDiscount = IsDeletionOrWriteoff ? 0.0M : CurrencyHelper.CurrencySpecificMoneyRound(costWithVat * commonModifierUsageRate, isSecondaryCommonModifier);
            // Deleted and written-off rows show the whole DishSum as discount. Other rows take the
            // discount part of the applied discounts for this entry, scaled and signed.
            DiscountSum = IsDeletionOrWriteoff ?
                DishSum :
                CurrencyHelper.CurrencySpecificMoneyRound(appliedDiscounts.GetDiscountOrIncreaseSumFor(orderEntry, isDiscount: true) * commonModifierUsageRate, isSecondaryCommonModifier) * sign;
            IncreaseSum = IsDeletionOrWriteoff ?
                0.0M :
                CurrencyHelper.CurrencySpecificMoneyRound(appliedDiscounts.GetDiscountOrIncreaseSumFor(orderEntry, isDiscount: false) * commonModifierUsageRate, isSecondaryCommonModifier) * sign;

            // Storno also negates the local-tax sums. NdsSum is flipped back to positive when the
            // entry's own cost is negative, because the sign would otherwise cancel twice.
            if (storno) {
                LocalTaxInfo = LocalTaxInfo?.InverseSums();

                if (orderPrices[orderEntry].Cost < 0.0M && NdsSum < 0.0M)
                    NdsSum = -1 * NdsSum;
            }

            // Local-tax totals, rounded: included taxes are taken out of the sums below, and
            // excluded taxes are added to the discount only for orders that have SourceOrderInfo.
            var includedTax = CurrencyHelper.CurrencySpecificMoneyRound(LocalTaxInfo?.GetIncludedTaxesSum(false, true) ?? 0, false);
            var excludedTax = CurrencyHelper.CurrencySpecificMoneyRound(LocalTaxInfo?.GetExcludedTaxesSum(false, true) ?? 0, false);

            // Refreshes the five inclusion flags from LocalTaxInfo as it stands after any storno
            // inversion.
            LocalTax1InPrice = LocalTaxInfo?.GetTax(1)?.LocalTax.IncludedInPrice;
            LocalTax2InPrice = LocalTaxInfo?.GetTax(2)?.LocalTax.IncludedInPrice;
            LocalTax3InPrice = LocalTaxInfo?.GetTax(3)?.LocalTax.IncludedInPrice;
            LocalTax4InPrice = LocalTaxInfo?.GetTax(4)?.LocalTax.IncludedInPrice;
            LocalTax5InPrice = LocalTaxInfo?.GetTax(5)?.LocalTax.IncludedInPrice;

            DishSum -= includedTax;
            if (order.SourceOrderInfo != null) {
                DiscountSum += excludedTax;
            }
            // The non-zero check keeps deletion and write-off rows at exactly 0.
            if (DishSumAfterDiscount != 0) {
                DishSumAfterDiscount -= includedTax;
            }

            // Always 0 for entry-based rows.
            NdsSumFiscal = 0.0M;
            // Write-offs carry no VAT; the entry's FixedVatSum is cleared too, overwriting the
            // value stored above.
            if (zeroVat) {
                NdsSum = 0.0M;
                Nds = 0.0M;
                orderEntry.FixedVatSum = 0.0M;
            }

            // GuestId is only available when the builder is a RootOrderItemBuilder; for other
            // builders guestId is null, which rules out the per-guest branch.
            var guestId = (orderEntry as Brarovo.CashServer.EntityBuilders.Orders.RootOrderItemBuilder)?.GuestId;
            // A split-VAT invoice for the whole order takes priority over per-guest parameters.
            // Sums become amounts without VAT, the rate and VAT sum are cleared, and the method
            // ends here.
            if (order.VatInvoiceParameters?.IsSplitVat == true) {
                var tax = isTaxIncluded ? excludedVatSum : totalExcludedTax;
                IsSplitVat = true;
                // A deleted row subtracts the VAT amount directly from DiscountSum and DishSum,
                // which keeps them equal. Other rows take the VAT out of the net sum and convert
                // the other sums to amounts without VAT at rate Nds, before Nds is cleared.
                if (IsDeletionOrWriteoff) {
                    this.DiscountSum -= tax;
                    this.DishSum -= tax;
                }
                else {
                    this.DishSumAfterDiscount -= tax;
                    this.IncreaseSum = this.IncreaseSum.GetSumWithoutVat(Nds);
                    this.DishSum = this.DishSum.GetSumWithoutVat(Nds);
                    this.DiscountSum = this.DiscountSum.GetSumWithoutVat(Nds);
                }
                Nds = 0;
                NdsSum = 0;
                return;
            }
            else if (order.PaymentSplitMode == PaymentSplitMode.ByGuests &&
                    guestId != null &&
                    order.DetailedVatInvoiceParameters?.TryGetValue((Guid)guestId, out VatInvoiceParameters
                    vatInvoiceParameters) == true &&
                    vatInvoiceParameters.IsSplitVat) {

                // Reached only when the order is split by guests and this guest's invoice
                // parameters ask for split VAT. The sums are adjusted as in the whole-order
                // branch.
                IsSplitVat = true;
                var tax = isTaxIncluded ? excludedVatSum : totalExcludedTax;
                if (!IsDeletionOrWriteoff) {
                    this.DishSumAfterDiscount -= tax;
                    this.IncreaseSum = this.IncreaseSum.GetSumWithoutVat(Nds);
                    this.DishSum = this.DishSum.GetSumWithoutVat(Nds);
                    this.DiscountSum = this.DiscountSum.GetSumWithoutVat(Nds);
                }
                else {
                    this.DiscountSum -= tax;
                    this.DishSum -= tax;
                }
                Nds = 0;
                NdsSum = 0;
                return;
            }
        }

        /// <summary>
        /// Negates the value for storno rows: 3 becomes -3, and -3 becomes 3.
        /// </summary>
        private static decimal Storno(bool storno, decimal value) {
            return storno ? -value : value;
        }

        /// <summary>
        /// Reads RemovalType and DocumentPaymentType, so the result depends on when it is
        /// evaluated. Both are set in WriteCommonFieldsFromEventItem before their first use.
        /// </summary>
        private bool IsDeletionOrWriteoff => RemovalType != null || DocumentPaymentType is IWriteoffPaymentType;

        private static Guid? GetServerEntityId(IServerEntity serverEntity) =>
            serverEntity?.Id;

        /// <summary>
        /// Public entry point for one-unit discount or service-fee rows. It checks the same
        /// arguments as the private constructor before calling it.
        /// </summary>
        public static ItemSaleEvent CreateItemSaleEventByDiscount(
            IBaseOrder order, IOrderPaymentEvent paymentEvent,
            bool storno,
            IProduct product, decimal sum,
            bool isServiceFee = false) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentEvent == null) {
                throw new ArgumentNullException(nameof(paymentEvent));
            }

            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            return new ItemSaleEvent(order, paymentEvent, storno, product, sum, isServiceFee);
        }

        /// <summary>
        /// Returns a new entity holding only the given id, or null when there is no id. Nothing is
        /// loaded.
        /// </summary>
        private static T CreateRmsEntityReference<T>(Guid? entityId) where T : PersistedEntity, new () {
            if(entityId == null) {
                return null;
            }
            T result = new T();
            result.Id = entityId.Value;
            return result;
        }

        /// <summary>
        /// The two literals join to form "ItemSaleEvent(". Only part of the fields are listed.
        /// </summary>
        public override string ToString() {
            return "Item"
                + $"SaleEvent(sessionId={SessionId}, date={Date}, orderId={OrderId}, "
                + $"dishInfo={Dish}, printTime={PrintTime}, deliverTime={DeliverTime}, dishPrice={DishPrice}, dishAmount={DishAmount}, "
                + $"dishSum={DishSum}, discount={DiscountPercent}, discountSum={DiscountSum}, increase={IncreasePercent}, increaseSum={IncreaseSum}, "
                + $"dishSumAfterDiscount={DishSumAfterDiscount}, "
                + $"prechequeGuestNum={PrechequeGuestNum}, deletionMethodId='{DeletionMethodId}', deletedWithWriteoff={DeletedWithWriteoff})";
        }
    }
}
