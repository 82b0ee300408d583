/*
 * Stores the payment record of one closed order as a row in the OrderPaymentEvents table, mapped
 * through LinqToDB attributes with separate numeric column types for SQL CE and SQLite.
 * Collections and nested objects (auth data, discounts, customer ids, fiscal cheque numbers, order
 * links, price category, coupon, public data) are kept in memory and persisted as serialized text
 * through paired string properties. The main constructor takes a snapshot of an order, its session
 * and its prices. Setter methods called later fill in payment sums, write-off details, the close
 * time and flags. WriteFields and ConvertTo then copy everything into a
 * Brarovo.Data.OrderPaymentEvent, converting entity references, splitting discounts from
 * increases, mapping the payment type and building customer links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Communication.Server.FrontEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.EventsJournal;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Framework.Common.XmlSerialization;
using IxteMex.Api;
using Brarovo.Framework.Common;
using Brarovo.Framework.CorporateCustomers;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Impl;
using DishesEvent = Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal.DishesEvent;
using OrderEvent = Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal.OrderEvent;
using PaymentType = Brarovo.Data.PaymentType;
using Brarovo.Data;
using OrderSourceInfo = Brarovo.Data.OrderSourceInfo;
using Brarovo.CashServer.Services.Extensions;
using System.Runtime.CompilerServices;
using PaymentInfo = Brarovo.CashServer.Services.Data.Payments.PaymentInfo;
using OrderType = Brarovo.CashServer.Data.Entities.CashServerEntities.OrderType;
using WaiterTeam = Brarovo.CashServer.Data.Entities.CashServerEntities.WaiterTeam;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Persisted payment event. The decimal money columns are declared as numeric(29,4) on SQL CE
    /// and numeric(15,4) on SQLite, so both providers keep four decimal places.
    /// </summary>
    [Table(Name = "OrderPaymentEvents"), GenerateAdoNetHelpers]
    public sealed class OrderPaymentEvent : BrarovoEvent, IOrderPaymentEvent
    {
        // Public Ids
        [Column(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true)]
        public new Guid Id
        {
            // The Id is redeclared only so it can carry the primary key column attribute. Reads
            // and writes still go to the base event's Id, so both views share one value.
            get { return base.Id; }
            set { base.Id = value; }
        }

        [Column]
        public DateTime Date { get; set; }

        /// <summary>
        /// This field never holds null: it starts as an empty array, and SetFiscalChequeNumbers
        /// rejects null. The collection is only ever replaced as a whole, never appended to.
        /// </summary>
        private ICollection<int> fiscalChequeNumbers = Array.Empty<int>();

        public IAuthData Auth { get; private set; }
        /// <summary>
        /// Column form of Auth, stored as XML text, up to 4000 characters.
        /// </summary>
        [Column(CanBeNull = true, DbType = "nvarchar(4000)", Name = "Auth")]
        public string AuthString
        {
            // A null Auth is stored as a null column rather than as serialized empty data.
            get { return Auth == null ? null : Serializer.GetXmlText(Auth); }
            set
            {
                // Both a null and an empty column value read back as a null Auth, so the two are
                // treated alike on load.
                Auth = string.IsNullOrEmpty(value)
                    ? null
                    : Serializer.Deserialize<AuthData>(value, true);
            }
        }
        [Column]
        public Guid OrderId { get; set; }
        /// <summary>
        /// The column holds a uniqueidentifier. The mapper named in the attribute converts between
        /// it and the IUser reference; the other MemberMapper columns below work the same way.
        /// </summary>
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IUser))]
        public IUser Waiter { get; set; }
        /// <summary>
        /// The constructor leaves CloseTime null, so this setter is where the close time gets
        /// recorded.
        /// </summary>
        public void SetCloseTime(DateTime closeTime)
        {
            CloseTime = closeTime;
        }
        /// <summary>
        /// Clears the guest count that the constructor copied from its guestCount argument.
        /// </summary>
        public void ResetGuestNum()
        {
            NumGuests = 0;
        }
        public void SetStorned()
        {
            Storned = true;
        }
        [Column]
        public int OrderNum { get; set; }
        [Column(DbType = "nvarchar(4000)")]
        public string TableNum { get; set; }
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IRestaurantSection))]
        public IRestaurantSection RestaurantSection { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal OrderSum { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal ReceiptsSum { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal OrderSumAfterDiscount { get; set; }
        [Column]
        public bool IsBanquet { get; set; }
        [Column]
        public DateTime OpenTime { get; set; }
        [Column]
        public DateTime? CloseTime { get; set; }
        [Column]
        public DateTime? PrechequeTime { get; set; }
        [Column]
        public int NumGuests { get; set; }
        [Column(DbType = "nvarchar(4000)")]
        public string ProblemOpName { get; set; }
        [Column]
        public bool Storned { get; set; }
        [Column]
        public Guid SessionId { get; set; }
        [Column]
        public int SessionNum { get; set; }
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IUser))]
        public IUser Cashier { get; set; }
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(ICashRegister))]
        public ICashRegister CashRegister { get; set; }
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string FiscalChequeNumbersString
        {
            get
            {
                return fiscalChequeNumbers.Any() ? SimpleCacheItem.Serialize(fiscalChequeNumbers) : null;
            }
            set
            {
                // The null-coalescing fallback keeps the field non-null when the column is null.
                // Going through SetFiscalChequeNumbers keeps its null check in force.
                SetFiscalChequeNumbers(SimpleCacheItem.Deserialize<ICollection<int>>(value) ?? Array.Empty<int>());
            }
        }

        /// <summary>
        /// Replaces the stored cheque numbers by reference. A caller that changes the collection
        /// afterwards also changes what gets persisted.
        /// </summary>
        public void SetFiscalChequeNumbers(ICollection<int> fiscalChequeNums)
        {
            if (fiscalChequeNums == null) throw new ArgumentNullException("fiscalChequeNums");
            fiscalChequeNumbers = fiscalChequeNums;
        }

        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal SumCash { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal SumCard { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal DiscountPercent { get; set; }
        /// <summary>
        /// In the constructor this is set to the second half of the order's fixed-discount split.
        /// WriteFields later divides it into discounts and increases.
        /// </summary>
        public IReadOnlyCollection<IAppliedDiscountItem> DiscountData { get; set; }
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string DiscountString
        {
            get
            {
                // Both null and empty discount data are stored as a null column.
                return DiscountData == null || !DiscountData.Any() ? null : SimpleCacheItem.Serialize(DiscountData);
            }
            set
            {
                // Reading a null column gives an empty array, so a loaded row never has null
                // DiscountData. Only direct assignment can make it null, which is why WriteFields
                // checks for null.
                DiscountData = SimpleCacheItem.Deserialize<IReadOnlyCollection<IAppliedDiscountItem>>(value) ?? Array.Empty<IAppliedDiscountItem>();
            }
        }

        /// <summary>
        /// Same pattern as fiscalChequeNumbers: never null, replaced only through SetCustomerIds.
        /// </summary>
        private ICollection<Guid> customerIds = Array.Empty<Guid>();
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string CustomerIdsString
        {
            get
            {
                return customerIds.Any() ? SimpleCacheItem.Serialize(customerIds) : null;
            }
            set
            {
                SetCustomerIds(SimpleCacheItem.Deserialize<ICollection<Guid>>(value) ?? Array.Empty<Guid>());
            }
        }

        /// <summary>
        /// Rejects null so that CustomerIdsString and WriteFields can enumerate customerIds without
        /// a check.
        /// </summary>
        public void SetCustomerIds(ICollection<Guid> ids)
        {
            if (ids == null) throw new ArgumentNullException("ids");
            customerIds = ids;
        }

        /// <summary>
        /// Starts as an empty dictionary so PublicDataString can call Any on it right away. It is
        /// not a column itself; it is persisted through PublicDataString.
        /// </summary>
        public Dictionary<string, string> PublicExternalData { get; set; } = new Dictionary<string, string>();

        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal SumPlanned { get; set; }
        [Column]
        public bool Unmodifiable { get; set; }
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IPaymentType))]
        public IPaymentType DocumentPaymentType { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal SumCredit { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal SumPrepay { get; set; }
        [Column(DbType = "numeric(29,4)", Configuration = ProviderName.SqlCe)]
        [Column(DbType = "numeric(15,4)", Configuration = ProviderName.SQLite)]
        public decimal ChangeSum { get; set; }
        
        
        [Column(DbType = "nvarchar(4000)")]
        public string WriteoffReason { get; set; }
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IUser))]
        public IUser WriteoffUser { get; set; }
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IUser))]
        public IUser Counteragent { get; set; }
        [Column]
        public int WriteoffRatio { get; set; }
        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IStore))]
        public IStore WriteoffStore { get; set; }
        [Column]
        public SalesVersionCompatibility VersionCompatibility { get; set; }

        /// <summary>
        /// Derived from DocumentPaymentType on each read and not stored in its own column.
        /// </summary>
        public bool IsWriteOff => DocumentPaymentType is IWriteoffPaymentType;

        [Column]
        public bool IsDelivery { get; set; }

        [Column]
        public int Divisions { get; set; }

        /// <summary>
        /// WriteFields reads this object's members without a null check, so it needs a value before
        /// conversion. The constructor falls back to the order's own id and number.
        /// </summary>
        public OrderIdAndNum GroupOrderInfo { get; set; }
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string GroupOrderInfoString
        {
            get { return SimpleCacheItem.Serialize(GroupOrderInfo); }
            set
            {
                GroupOrderInfo = SimpleCacheItem.Deserialize<OrderIdAndNum>(value);
            }
        }
        public OrderIdAndNum SourceOrderInfo { get; set; }
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string SourceOrderInfoString
        {
            // Unlike GroupOrderInfo, a null source order is stored as a null column, and
            // WriteFields maps it to a null SourceOrder.
            get { return SourceOrderInfo == null ? null : SimpleCacheItem.Serialize(SourceOrderInfo); }
            set
            {
                SourceOrderInfo = SimpleCacheItem.Deserialize<OrderIdAndNum>(value);
            }
        }
        /// <summary>
        /// Stays null until SetVatInvoiceId is called. WriteFields copies it only when it has a
        /// value, so the destination keeps its default otherwise.
        /// </summary>
        [Column]
        public Guid? VatInvoiceId { get; set; }
        
        /// <summary>
        /// Column form of the private priceCategoryData field, which is set only by the constructor
        /// or by loading a row.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string PriceCategoryData
        {
            get { return priceCategoryData == null ? null : SimpleCacheItem.Serialize(priceCategoryData); }
            set
            {
                priceCategoryData = SimpleCacheItem.Deserialize<IAppliedPriceCategory>(value);
            }
        }

        private IAppliedPriceCategory priceCategoryData;
        private bool detailedCheque;

        /// <summary>
        /// Only the order type's id is persisted. On load, the setter looks the type up by id in
        /// ServiceFactory's server entities, so that service has to be ready whenever rows are
        /// read. A null id clears the order type.
        /// </summary>
        [Column(CanBeNull = true)]
        public Guid? OrderTypeId
        {
            get { return orderType?.Id; }
            set { orderType = value.HasValue ? ServiceFactory.Instance.ServerEntities.TryGet<OrderType>(value.Value) : null; }
        }


        private IOrderType orderType;

        [Column(DbType = "nvarchar(4000)")]
        public string OriginName { get; set; }
        [Column]
        public bool IsDeleted { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Comment { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ExternalNumber { get; set; }

        [Column(DbType = "uniqueidentifier"), MemberMapper(typeof(IWaiterTeam))]
        public IWaiterTeam WaiterTeam { get; set; }

        /// <summary>
        /// Applied coupon, set through SetCouponInfo and persisted through CouponData.
        /// </summary>
        private IAppliedCoupon couponData;

        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string CouponData
        {
            get { return couponData == null ? null : SimpleCacheItem.Serialize(couponData); }
            set
            {
                couponData = SimpleCacheItem.Deserialize<IAppliedCoupon>(value);
            }
        }

        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
        public string PublicDataString
        {
            // An empty dictionary is stored as null and read back as a new empty dictionary, so an
            // empty map round-trips unchanged.
            get { return PublicExternalData.Any() ? SimpleCacheItem.Serialize(PublicExternalData) : null; }
            set { PublicExternalData = SimpleCacheItem.Deserialize<Dictionary<string, string>>(value) ?? new Dictionary<string, string>(); }
        }

        private IPaymentType nonCashPaymentType;


        /// <summary>
        /// Lets the mapper create instances when reading rows. The fields are then filled through
        /// the column setters, including the string-backed ones.
        /// </summary>
        public OrderPaymentEvent()
        {
        }

        /// <summary>
        /// Builds the event from an order at payment time. The order, session and prices must not
        /// be null. Cashier, auth, price category and waiter team are not checked and may be null.
        /// The payment sums start at zero until SetPaymentByType or AddPrepay are called, and
        /// CloseTime stays null until SetCloseTime.
        /// </summary>
        public OrderPaymentEvent(IUser cashier, IBaseOrder order, IAuthData closeAuth, ICafeSession session, IAppliedPriceCategory priceCategory, int division, IOrderPrices orderPrices, IWaiterTeam waiterTeam, int guestCount)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (session == null) throw new ArgumentNullException("session");
            if (orderPrices == null) throw new ArgumentNullException("orderPrices");

            // There can be orders with sum == 0, and, consequently order event with sum == 0

            Date = DateTime.Now;
            // Date uses local time from DateTime.Now, and the same value later dates each
            // OrderCustomer in WriteFields.
            Auth = closeAuth;
            Waiter = order.Waiter;
            OrderNum = order.Number;
            OrderId = order.Id;
            RestaurantSection = order.RestaurantSection;

            // Splits the order's fixed discounts by the predicate. The first part lowers OrderSum;
            // the second part becomes DiscountData.
            var (discountItemsFixed, increaseItemsFixed) = order.Discounts.FixedAppliedDiscounts.Split(discount => discount.IsRoundDiscountOrServiceFeeIncrease());
            var discountOrIncreaseSum = discountItemsFixed.GetDiscountSum();
            var orderSumBeforeDiscount = ServiceFactory.Instance.Orders.GetFullSum(order, orderPrices);
            // Example: a full sum of 1000 and a first-part discount sum of 50 give OrderSum 950,
            // while ReceiptsSum keeps the full 1000.
            OrderSum = orderSumBeforeDiscount - discountOrIncreaseSum;
            ReceiptsSum = orderSumBeforeDiscount;

            // Computed separately from OrderSum: the result sum passes all fixed applied
            // discounts, not only the first part of the split, to the orders service.
            OrderSumAfterDiscount = ServiceFactory.Instance.Orders.GetResultSum(order, order.Discounts.FixedAppliedDiscounts, orderPrices);

            DiscountData = increaseItemsFixed;
            // The percentage is taken from the second-part sum measured against OrderSum, so it
            // does not include the first-part discounts already subtracted.
            DiscountPercent = DiscountHelper.CalculateDiscountPercent(orderSumBeforeDiscount - discountOrIncreaseSum, DiscountData.GetDiscountSum());
            // Only the first table of the order is recorded, as text.
            TableNum = order.Tables.First.Num.ToString();
            IsBanquet = order.IsBanquetOrder();
            OpenTime = order.OpenTime;
            CloseTime = null;
            PrechequeTime = order.PrechequeTime;
            // The guest count comes from the argument, not from the order.
            NumGuests = guestCount;
            Cashier = cashier;
            SessionId = session.Id;
            SessionNum = session.Number;
            CashRegister = session.CashRegister;
            priceCategoryData = priceCategory;
            IsDelivery = order is IDeliveryOrder;
            // Example: an order that is not part of a group gets its own id and number here, so
            // GroupOrderInfo is never null after construction.
            GroupOrderInfo = order.GroupOrderInfo ?? new OrderIdAndNum(order.Id, order.Number);
            SourceOrderInfo = order.SourceOrderInfo;
            VatInvoiceId = null;
            orderType = order.OrderType;
            // A division count of zero or less is stored as 1. For example, 0 gives 1 and 3 gives
            // 3.
            Divisions = division > 0 ? division : 1;
            OriginName = order.OriginName;
            Comment = order.Comment;
            ExternalNumber = order.ExternalNumber;
            WaiterTeam = waiterTeam;
            // ToList and ToArray create new collections, so later changes to the order's lists do
            // not reach this event.
            SetCustomerIds(order.CustomerIds.ToList());
            SetFiscalChequeNumbers(order.FiscalChequeNumbers.ToArray());
            PublicExternalData = order.GetPublicExternalData();
            // Marks the record with the current sales compatibility level, which WriteFields
            // copies to the destination.
            VersionCompatibility = SalesVersionCompatibility.Current;
            // Runs last. It only needs the order's id, and it reads the events journal through
            // ServiceFactory.
            FillProblemOps(order);
        }

        /// <summary>
        /// Builds ProblemOpName from the journal entries recorded for this order. Order and dish
        /// change events are merged, sorted by time, and joined by display name with "; ". For
        /// example, three entries named A, B, A give A and B once each, because duplicate names are
        /// dropped.
        /// </summary>
        private void FillProblemOps(IBaseOrder baseOrder)
        {
            // The list is materialized once because both queries below enumerate it.
            var events = ServiceFactory.Instance.FrontEntities.GetAll<ICommonGroup>().ToList();

            var orderChangeEvents =
                from orderEvent in events.OfType<OrderEvent>()
                where orderEvent.OrderId == baseOrder.Id
                select (orderEvent.DateTime, orderEvent.DisplayName);

            var dishesChangeEvents =
                from dishesEvent in events.OfType<DishesEvent>()
                where dishesEvent.OrderId == baseOrder.Id
                select (dishesEvent.DateTime, dishesEvent.DisplayName);

            ProblemOpName = (orderChangeEvents.Concat(dishesChangeEvents))
                .OrderBy(e => e.DateTime).Select(e => e.DisplayName)
                .Distinct().Join("; ");
        }

        /// <summary>
        /// Copies this event into the destination, which must be a Brarovo.Data.OrderPaymentEvent,
        /// or the cast throws. Each entity reference is cast to its concrete local class before
        /// NullSafeConvertTo; a null passes through the cast as null. Collections are appended with
        /// AddRange, so the destination should start empty, as it does in ConvertTo.
        /// </summary>
        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            // The base fields are written first so that evt.Id is already set when the
            // OrderCustomer entries are built at the end.
            base.WriteFields(destination);
            var evt = (Brarovo.Data.OrderPaymentEvent)destination;
            evt.Date = Date;
            evt.Auth = ((AuthData)Auth).NullSafeConvertTo<Brarovo.Data.AuthData>();
            evt.Waiter = ((User)Waiter).NullSafeConvertTo<Brarovo.Data.User>();
            evt.OrderNum = OrderNum;
            evt.OrderId = OrderId;
            evt.OrderSum = OrderSum;
            evt.ReceiptsSum = ReceiptsSum;
            evt.RestaurantSection = ((RestaurantSection)RestaurantSection).NullSafeConvertTo<Brarovo.Data.RestaurantSection>();
            evt.TableNum = TableNum;
            evt.OrderSumAfterDiscount = OrderSumAfterDiscount;
            evt.OpenTime = OpenTime;
            evt.CloseTime = CloseTime;
            evt.NumGuests = NumGuests;
            evt.PrechequeTime = PrechequeTime;
            evt.ProblemOpName = ProblemOpName;
            if (VatInvoiceId != null)
            {
                evt.VatInvoiceId = VatInvoiceId.Value;
            }
            evt.Cashier = ((User)Cashier).NullSafeConvertTo<Brarovo.Data.User>();
            evt.CashRegister = ((CashRegister)CashRegister).NullSafeConvertTo<Brarovo.Data.CashRegister>();
            evt.OrderType = ((OrderType)orderType).NullSafeConvertTo<Brarovo.Data.OrderType>();
            // Appends the stored numbers to whatever the destination already holds.
            evt.FiscalChequeNumbers.AddRange(fiscalChequeNumbers);
            evt.SumCash = SumCash;
            evt.SumCard = SumCard;
            evt.SumCredit = SumCredit;
            evt.SumPlanned = SumPlanned;
            evt.Storned = Storned;
            evt.Unmodifiable = Unmodifiable;
            evt.SumPrepay = SumPrepay;
            // The session's group comes from the current configuration, not from stored data. Only
            // the session's id and number come from this row.
            evt.Session = new Brarovo.Data.CafeSessionProperties(((Group)ServiceFactory.Instance.Config.Group.Current).NullSafeConvertTo<Brarovo.Data.Group>(), SessionId)
            {
                Number = SessionNum,
            };
            evt.ChangeSum = ChangeSum;
            evt.WriteoffReason = WriteoffReason;
            evt.WriteoffRatio = WriteoffRatio;
            evt.WriteoffUser = ((User)WriteoffUser).NullSafeConvertTo<Brarovo.Data.User>();
            evt.DetailedCheque = detailedCheque;
            evt.IsBanquet = IsBanquet;
            evt.Counteragent = ((User)Counteragent).NullSafeConvertTo<Brarovo.Data.User>();
            evt.IsDelivery = IsDelivery;
            evt.Divisions = Divisions;
            // GroupOrderInfo is dereferenced here without a null check.
            evt.GroupOrder = new OrderGroupInfo(GroupOrderInfo.OrderId, GroupOrderInfo.OrderNum);
            evt.SourceOrder = SourceOrderInfo != null ? new OrderSourceInfo(SourceOrderInfo.OrderId, SourceOrderInfo.OrderNum) : null;
            evt.OriginName = OriginName;
            evt.Comment = Comment;
            evt.ExternalNumber = ExternalNumber;
            evt.WaiterTeam = ((WaiterTeam)WaiterTeam).NullSafeConvertTo<Brarovo.Data.WaiterTeam>();
            evt.PriceCategoryInfo = priceCategoryData?.GetInfoForOrderPaymentEvent();
            evt.PriceCategory = ((ClientPriceCategory)priceCategoryData?.PriceCategory).NullSafeConvertTo<Brarovo.Data.ClientPriceCategory>();
            evt.OrderDeleted = IsDeleted;
            evt.PublicExternalData.AddRange(PublicExternalData);
            evt.CouponInfo = couponData?.GetInfoForOrderPaymentEvent();
            evt.VersionCompatibility = VersionCompatibility;

            // When DiscountData is null, Discount and Increase keep the destination's defaults.
            // Otherwise each part goes through GetDiscountFields and may come out as null, a
            // single correction or a MultiDiscount.
            if (DiscountData != null)
            {
                var (discountItems, increaseItems) = DiscountData.Split(x => x.IsDiscount());
                evt.Discount = GetDiscountFields(discountItems);
                evt.Increase = GetDiscountFields(increaseItems);
            }

            // Only write-off, configurable and credit payment types are mapped, each carrying just
            // its Id. Any other type, or no type at all, leaves WriteoffPaymentType null.
            PaymentType paymentType = null;
            if (DocumentPaymentType is Brarovo.CashServer.PaymentSystem.WriteoffPaymentType)
            {
                paymentType = new Brarovo.Data.WriteoffPaymentType { Id = DocumentPaymentType.Id };
            }
            else if (DocumentPaymentType is Brarovo.CashServer.PaymentSystem.ConfigurablePaymentType)
            {
                paymentType = new Brarovo.Data.ConfigurablePaymentType { Id = DocumentPaymentType.Id };
            }
            else if (DocumentPaymentType is Brarovo.CashServer.PaymentSystem.CreditPaymentType)
            {
                paymentType = new Brarovo.Data.CreditPaymentType { Id = DocumentPaymentType.Id };
            }
            evt.WriteoffPaymentType = paymentType;

            // Creates one OrderCustomer per stored customer id, each dated with Date and linked to
            // both the event id and the order id.
            evt.Customers.AddRange(customerIds.Select(customerId => new OrderCustomer(Date, evt.Id, OrderId, customerId)));
        }

        /// <summary>
        /// Chooses by count. Zero items gives null, one item gives that item converted against
        /// OrderSum, and two or more give a MultiDiscount.
        /// </summary>
        private OrderSumCorrection GetDiscountFields(IReadOnlyList<IAppliedDiscountItem> items)
        {
            if (items.Count == 0) return null;
            if (items.Count == 1) return items[0].ConvertToServerType(OrderSum);

            return ConvertFrontDiscountsToMultiDiscount(items, OrderSum);
        }

        /// <summary>
        /// Called only with two or more items, so First always finds an element. The combined
        /// discount takes the event's DiscountPercent and the first correction's Type and Status.
        /// The HashSet collapses corrections that compare equal.
        /// </summary>
        private MultiDiscount ConvertFrontDiscountsToMultiDiscount(IEnumerable<IAppliedDiscountItem> discountDataCorrected, decimal orderSum)
        {
            var corrections = discountDataCorrected.Select(i => i.ConvertToServerType(orderSum)).ToList();
            var first = corrections.First();
            return new MultiDiscount(DiscountPercent, null, true, first.Type, first.Status, DiscountPercent)
            {
                Discounts = new HashSet<OrderSumCorrection>(corrections)
            };
        }

        /// <summary>
        /// Always writes into a new destination, which meets WriteFields' need for empty
        /// collections.
        /// </summary>
        public Brarovo.Data.OrderPaymentEvent ConvertTo()
        {
            var evt = new Brarovo.Data.OrderPaymentEvent();
            WriteFields(evt);
            return evt;
        }

        /// <summary>
        /// Sets all four write-off fields together. The store is persisted in its own column, but
        /// WriteFields does not copy it.
        /// </summary>
        public void SetWritOffFields(string reason, IUser employee, int ratio, IStore store)
        {
            WriteoffReason = reason;
            WriteoffUser = employee;
            WriteoffRatio = ratio;
            WriteoffStore = store;
        }

        public void SetChangeSum(decimal changeSum)
        {
            ChangeSum = changeSum;
        }

        public void SetCounteragent(IUser documentProcessorCounteragent)
        {
            Counteragent = documentProcessorCounteragent;
        }

        public void SetUnmodifiable()
        {
            Unmodifiable = true;
        }

        public void SetVatInvoiceId(Guid vatInvoiceId)
        {
            VatInvoiceId = vatInvoiceId;
        }

        public void Update(string externalNumber, string originName, string comment, Dictionary<string, string> externalData)
        {
            ExternalNumber = externalNumber;
            OriginName = originName;
            Comment = comment;
            PublicExternalData = externalData;
        }

        /// <summary>
        /// Overwrites all four payment sums at once, so a prepay added earlier through AddPrepay is
        /// replaced. Any positive card or credit amount locks the record. Example: card 200 and
        /// cash 0 set Unmodifiable. Cash alone leaves the flag as it was; this method never clears
        /// it.
        /// </summary>
        public void SetPaymentByType(AmountMap<TransactionType> paymentByType)
        {
            SumCard = paymentByType.GetAmount(TransactionType.CARD);
            SumCash = paymentByType.GetAmount(TransactionType.CASH);
            SumCredit = paymentByType.GetAmount(TransactionType.CREDIT);
            SumPrepay = paymentByType.GetAmount(TransactionType.PREPAY);

            if (SumCard > 0 || SumCredit > 0)
                Unmodifiable = true;
        }

        /// <summary>
        /// Adds to the current prepay sum instead of replacing it.
        /// </summary>
        public void AddPrepay(decimal sum)
        {
            SumPrepay += sum;
        }

        public void SetDocumentPaymentType(IPaymentType paymentType)
        {
            // Set Sum After Discount to Zero, to write-off without showing discount (9579)
            OrderSumAfterDiscount = decimal.Zero;
            // IsWriteOff and the payment type mapping in WriteFields both depend on this value.
            DocumentPaymentType = paymentType;
        }

        public void SetAuthData(IAuthData authData)
        {
            Auth = authData;
        }

        public void SetCouponInfo(IAppliedCoupon coupon)
        {
            couponData = coupon;
        }

        /// <summary>
        /// Log-friendly summary. A missing waiter prints as an empty name instead of throwing.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(OrderPaymentEvent)}(sessionId=" + SessionId
                + ", sessionNum=" + SessionNum
                + ", date=" + Date
                + ", orderId=" + OrderId
                + ", orderNum=" + OrderNum
                + ", resultSum=" + OrderSumAfterDiscount
                + ", tableNum='" + TableNum + "'"
                + ", waiter=" + (Waiter?.Name ?? string.Empty) + ")";
        }
    }
}
