/*
 * Records how one order was closed and paid, as a row in the OrderPaymentEvents table, with column
 * types set separately for SqlCe and SQLite. An event is built in one of two ways. From a live
 * order, the constructor computes the sums, splits the discounts and gathers the names of problem
 * operations. From a PastOrder, it rebuilds the sums and discounts from per-item totals. Setters
 * such as SetPaymentByType, AddPrepay, SetDocumentPaymentType and SetWritOffFields then fill in
 * the payment details. Structured values stay in memory as objects and reach their columns through
 * string properties that serialize on read and deserialize on write. WriteFields, through
 * ConvertTo, copies everything into a Brarovo.Data.OrderPaymentEvent.
 */
using LinqToDB.Mapping;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal;
using Brarovo.CashServer.Data.Entities.CashServerEntities.PriceCategories;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.CashServer.Services.Extensions;
using System.Collections.Generic;
using System.Linq;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Entity references are kept as interface-typed members but stored as Guid columns, and
    /// structured values are stored as serialized text. Only the column-attributed properties are
    /// persisted. Members without a column attribute, such as Auth, DiscountData, GroupOrderInfo
    /// and the private fields, are reached through their string counterparts.
    /// </summary>
    [Table("OrderPaymentEvents")]
    [GenerateAdoNetHelpers]
    public sealed class OrderPaymentEvent: BrarovoEvent, IOrderPaymentEvent
    {
        /// <summary>
        /// Redeclared with new so that the column attributes can be attached. Both accessors
        /// forward to base.Id, so the base and derived views share one value. On SQLite the Guid is
        /// stored as TEXT with COLLATE NOCASE, so comparisons ignore the letter case of the hex
        /// digits.
        /// </summary>
        [Column(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true)]
        [Column(Configuration = "SQLite", CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", IsPrimaryKey = true)]
        public new Guid Id
        {
            get => base.Id;
            set => base.Id = value;
        }

        [Column]
        public DateTime Date { get; set; }

        /// <summary>
        /// Has no column of its own and is persisted only through AuthString. It changes only
        /// through the constructors, AuthString or SetAuthData.
        /// </summary>
        public IAuthData Auth { get; private set; }

        /// <summary>
        /// A null Auth is written as a null column. A null or empty string read back gives a null
        /// Auth; any other text is deserialized from XML as the concrete AuthData class.
        /// </summary>
        [Column(Name = "Auth", CanBeNull = true, DbType = "nvarchar(4000)")]
        public string AuthString
        {
            get => Auth == null ? null : Brarovo.Framework.Common.XmlSerialization.Serializer.GetXmlText(Auth);
            set => this.Auth = string.IsNullOrEmpty(value) ? null : (IAuthData) Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<AuthData>(value, true);
        }

        [Column]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        public Guid OrderId { get; set; }

        /// <summary>
        /// The column holds only the user's id, and the MemberMapper attribute names the interface
        /// the mapping uses for this member. The other entity-reference columns below follow the
        /// same pattern.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IUser))]
        public IUser Waiter { get; set; }

        /// <summary>
        /// Takes a plain DateTime and wraps it, so a close time once set through this method is
        /// never null. The constructors leave it null for live orders.
        /// </summary>
        public void SetCloseTime(DateTime closeTime) => this.CloseTime = new DateTime?(closeTime);

        public void ResetGuestNum() => this.NumGuests = 0;

        public void SetStorned() => this.Storned = true;

        [Column]
        public int OrderNum { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string TableNum { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IRestaurantSection))]
        public IRestaurantSection RestaurantSection { get; set; }

        /// <summary>
        /// Money columns keep four decimal places on both SqlCe and SQLite. Other providers use the
        /// default type.
        /// </summary>
        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal OrderSum { get; set; }

        /// <summary>
        /// In the live-order constructor this is the full sum before any fixed discount. In the
        /// past-order constructor it equals OrderSum.
        /// </summary>
        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal ReceiptsSum { get; set; }

        /// <summary>
        /// Set by the constructors but forced to zero by SetDocumentPaymentType. Its value
        /// therefore depends on whether that method has been called.
        /// </summary>
        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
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

        /// <summary>
        /// Filled only by FillProblemOps in the live-order constructor. The past-order constructor
        /// leaves it null.
        /// </summary>
        [Column(DbType = "nvarchar(4000)")]
        public string ProblemOpName { get; set; }

        [Column]
        public bool Storned { get; set; }

        [Column]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        public Guid SessionId { get; set; }

        [Column]
        public int SessionNum { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IUser))]
        public IUser Cashier { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (ICashRegister))]
        public ICashRegister CashRegister { get; set; }

        /// <summary>
        /// An empty collection is written as a null column. When Deserialize returns null, the
        /// setter falls back to an empty array, so SetFiscalChequeNumbers never receives null from
        /// here.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string FiscalChequeNumbersString
        {
            get => fiscalChequeNumbers.Any() ? SimpleCacheItem.Serialize(fiscalChequeNumbers) : null;
            set => SetFiscalChequeNumbers(SimpleCacheItem.Deserialize<ICollection<string>>(value) ?? Array.Empty<string>());
        }

        /// <summary>
        /// Starts as an empty array so that the getter's Any() and the AddRange in WriteFields work
        /// before anything is set. SetFiscalChequeNumbers keeps it non-null.
        /// </summary>
        private ICollection<string> fiscalChequeNumbers = Array.Empty<string>();

        /// <summary>
        /// Copied into DetailedCheque by WriteFields.
        /// </summary>
        private bool detailedCheque;

        /// <summary>
        /// Rejects null so that readers can enumerate the field without checks. The reference is
        /// stored as passed, so both constructors hand over a fresh array.
        /// </summary>
        public void SetFiscalChequeNumbers(ICollection<String> fiscalChequeNums)
        {
            if( fiscalChequeNums == null )
                throw new ArgumentNullException(nameof(fiscalChequeNums));

            this.fiscalChequeNumbers = fiscalChequeNums;
        }

        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal SumCash { get; set; }

        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal SumCard { get; set; }

        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal DiscountPercent { get; set; }

        /// <summary>
        /// Not a column; it is persisted through DiscountString. After the parameterless
        /// constructor it stays null until DiscountString is set, which is why WriteFields checks
        /// for null.
        /// </summary>
        public IReadOnlyCollection<IAppliedDiscountItem> DiscountData { get; set; }

        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string DiscountString
        {
            // Both null and empty lists are written as a null column. The setter turns a null
            // deserialization result into an empty array.
            get => (DiscountData == null || !DiscountData.Any()) ? null : SimpleCacheItem.Serialize(DiscountData);
            set => DiscountData = SimpleCacheItem.Deserialize<IReadOnlyCollection<IAppliedDiscountItem>>(value) ?? Array.Empty<IAppliedDiscountItem>();
        }

        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string CustomerIdsString
        {
            get => customerIds.Any() ? SimpleCacheItem.Serialize(customerIds) : null;
            set => SetCustomerIds(SimpleCacheItem.Deserialize<ICollection<Guid>>(value) ?? Array.Empty<Guid>());
        }

        /// <summary>
        /// Follows the same rules as fiscalChequeNumbers: it is never null and is written as a null
        /// column when empty.
        /// </summary>
        private ICollection<Guid> customerIds = Array.Empty<Guid>();
        /// <summary>
        /// Rejects null. The list is stored by reference, so the constructors pass copies made with
        /// ToList and ToArray.
        /// </summary>
        public void SetCustomerIds(ICollection<Guid> ids)
        {
            if (ids == null)
                throw new ArgumentNullException(nameof(ids));

            this.customerIds = ids;
        }

        /// <summary>
        /// Set only through SetDocumentPaymentType, which also zeroes OrderSumAfterDiscount.
        /// IsWriteOff and the WriteoffPaymentType chosen in WriteFields are both derived from it.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IPaymentType))]
        public IPaymentType DocumentPaymentType { get; set; }

        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal SumCredit { get; set; }

        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal SumPrepay { get; set; }

        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal ChangeSum { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string WriteoffReason { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IUser))]
        public IUser WriteoffUser { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IUser))]
        public IUser Counteragent { get; set; }

        [Column]
        public int WriteoffRatio { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IStore))]
        public IStore WriteoffStore { get; set; }

        [Column]
        public SalesVersionCompatibility VersionCompatibility { get; set; }

        /// <summary>
        /// Computed, not stored. It is true only when DocumentPaymentType implements
        /// IWriteoffPaymentType, so a null payment type gives false.
        /// </summary>
        public bool IsWriteOff => DocumentPaymentType is IWriteoffPaymentType;

        [Column]
        public bool IsDelivery { get; set; }

        [Column]
        public int Divisions { get; set; }

        /// <summary>
        /// WriteFields reads OrderId and OrderNum from this value without a null check, so it must
        /// be set before conversion. Both constructors always assign it.
        /// </summary>
        public OrderIdAndNum GroupOrderInfo { get; set; }

        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string GroupOrderInfoString
        {
            // Unlike SourceOrderInfoString, there is no null check here; the value is passed to
            // Serialize as it is.
            get => SimpleCacheItem.Serialize(GroupOrderInfo);
            set => GroupOrderInfo = SimpleCacheItem.Deserialize<OrderIdAndNum>(value);
        }

        public OrderIdAndNum SourceOrderInfo { get; set; }

        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string SourceOrderInfoString
        {
            // A null SourceOrderInfo, meaning there is no source order, is written as a null
            // column.
            get => (SourceOrderInfo != null) ? SimpleCacheItem.Serialize(SourceOrderInfo) : null;
            set => SourceOrderInfo = SimpleCacheItem.Deserialize<OrderIdAndNum>(value);
        }

        [Column]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        public Guid? VatInvoiceId { get; set; }

        /// <summary>
        /// Persists the private priceCategoryData. WriteFields uses that field for both
        /// PriceCategoryInfo and PriceCategory.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string PriceCategoryData
        {
            get => priceCategoryData == null ? null : SimpleCacheItem.Serialize(priceCategoryData);
            set => priceCategoryData = SimpleCacheItem.Deserialize<IAppliedPriceCategory>(value);
        }

        private IAppliedPriceCategory priceCategoryData;

        /// <summary>
        /// Held as an entity, but only its id is stored, through OrderTypeId.
        /// </summary>
        private IOrderType orderType;

        /// <summary>
        /// The getter returns the id of the held entity. The setter resolves the id through
        /// ServerEntities.TryGet as the concrete OrderType class, and a null id clears the field.
        /// Loading a row therefore re-reads the entity from the server entity store.
        /// </summary>
        [Column(CanBeNull = true)]
        [Column(CanBeNull = true, Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        public Guid? OrderTypeId
        {
            get => orderType?.Id;
            set => orderType = value != null ? TryGetEntity<Entities.CashServerEntities.OrderType>(value.Value) : null;
        }

        [Column(DbType = "nvarchar(4000)")]
        public string OriginName { get; set; }

        [Column]
        public bool IsDeleted { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Comment { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ExternalNumber { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
        [MemberMapper(typeof (IWaiterTeam))]
        public IWaiterTeam WaiterTeam { get; set; }

        /// <summary>
        /// A null or empty coupon collection is written as a null column. Reading falls back to a
        /// new list when Deserialize returns null.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string CouponsData
        {
            get => (couponsData == null || !couponsData.Any()) ? null : SimpleCacheItem.Serialize(couponsData);
            set => couponsData = SimpleCacheItem.Deserialize<ICollection<IAppliedCoupon>>(value) ?? new List<IAppliedCoupon>();
        }

        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, Configuration = "SqlCe", DbType = "ntext", DataType = global::LinqToDB.DataType.NText)]
        public string PublicDataString
        {
            // An empty dictionary is written as a null column. A null deserialization result
            // becomes a new empty dictionary.
            get => PublicExternalData.Any() ? SimpleCacheItem.Serialize(PublicExternalData) : null;
            set => PublicExternalData = SimpleCacheItem.Deserialize<Dictionary<string, string>>(value) ?? new Dictionary<string, string>();
        }

        public Dictionary<string, string> PublicExternalData { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Starts as an empty array. SetCouponsInfo replaces it by reference.
        /// </summary>
        private ICollection<IAppliedCoupon> couponsData = Array.Empty<IAppliedCoupon>();

        /// <summary>
        /// Leaves every field at its initializer, so the column setters are what fill in the
        /// values.
        /// </summary>
        public OrderPaymentEvent()
        {
        }

        /// <summary>
        /// Builds the event when a live order is closed. The order, session and orderPrices
        /// arguments are required. Cashier, closeAuth, priceCategory and waiterTeam are stored as
        /// given. The payment sums (SumCash, SumCard, SumCredit, SumPrepay) stay zero until
        /// SetPaymentByType or AddPrepay runs, and CloseTime stays null until SetCloseTime.
        /// </summary>
        public OrderPaymentEvent(
            IUser cashier,
            IBaseOrder order,
            IAuthData closeAuth,
            ICafeSession session,
            IAppliedPriceCategory priceCategory,
            int division,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            IWaiterTeam waiterTeam,
            int guestCount)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (orderPrices == null)
                throw new ArgumentNullException(nameof(orderPrices));

            // Local time at which the event is created, which is separate from the order's open,
            // precheque and close times.
            Date = DateTime.Now;
            Auth = closeAuth;
            Waiter = order.Waiter;
            OrderNum = order.Number;
            OrderId = order.Id;
            RestaurantSection = order.RestaurantSection;

            // Fixed discounts are split in two: the first part (rounding discounts and service-fee
            // increases, by the predicate) is subtracted from the full sum, and the other part
            // becomes DiscountData. So OrderSum is already net of rounding and service fees, while
            // ReceiptsSum keeps the full sum.
            var (discountData, increaseData) = order.Discounts.FixedAppliedDiscounts.Split(discount => discount.IsRoundDiscountOrServiceFeeIncrease());
            decimal discountSum = discountData.GetDiscountSum();

            decimal sum = ServiceFactory.Instance.Orders.GetFullSum(order, orderPrices);
            // Example: a full sum of 1000 and a rounding or service-fee part whose discount sum is
            // 20 give OrderSum 980 and ReceiptsSum 1000.
            OrderSum = sum - discountSum;
            ReceiptsSum = sum;
            // Computed by the orders service from all fixed discounts, both parts of the split,
            // and from the taxes. It is not derived from OrderSum.
            OrderSumAfterDiscount = ServiceFactory.Instance.Orders.GetResultSum(order, orderPrices, order.Discounts.FixedAppliedDiscounts, orderTaxes);
            DiscountData = increaseData;
            // The percent is taken from the DiscountData part against OrderSum, the sum after
            // rounding and service fees, so those items do not shift it.
            DiscountPercent = DiscountHelper.CalculateDiscountPercent(sum - discountSum, DiscountData.GetDiscountSum(), true);

            // Only the first table's number is kept, even when the order has several tables.
            TableNum = order.Tables.First.Num.ToString();
            IsBanquet = order.IsBanquetOrder();
            // A reserve's guest-arrival time takes precedence. The order's own open time is used
            // when there is no reserve or the reserve has no arrival time.
            OpenTime = order.TryGetReserve()?.GuestComing ?? order.OpenTime;
            CloseTime = null;
            PrechequeTime = order.PrechequeTime;
            NumGuests = guestCount;

            Cashier = cashier;
            SessionId = session.Id;
            SessionNum = session.Number;
            CashRegister = session.CashRegister;

            this.priceCategoryData = priceCategory;
            IsDelivery = order is IDeliveryOrder;
            // Every event gets group info. An order with number 42 and no group is recorded as its
            // own group, (order.Id, 42).
            GroupOrderInfo = order.GroupOrderInfo ?? new OrderIdAndNum(order.Id, order.Number);
            SourceOrderInfo = order.SourceOrderInfo;
            VatInvoiceId = null;
            orderType = order.OrderType;

            // Zero or negative division counts are stored as 1. For example, 0 becomes 1 and 3
            // stays 3.
            Divisions = division > 0 ? division : 1;
            
            OriginName = order.OriginName;
            Comment = order.Comment;
            ExternalNumber = order.ExternalNumber;
            WaiterTeam = waiterTeam;
            // The copies keep later changes to the order's collections from reaching the event.
            SetCustomerIds(order.CustomerIds.ToList());
            SetFiscalChequeNumbers(order.FiscalChequeNumbers.ToArray());
            PublicExternalData = order.GetPublicExternalData();
            VersionCompatibility = SalesVersionCompatibility.CashServerOrderPaymentEvent;

            FillProblemOps(order);
        }

        /// <summary>
        /// Rebuilds an event from a PastOrder and keeps its PaymentEventId as Id, so the rebuilt
        /// event has the same identity. There are no null checks, so pastOrder and its Waiter,
        /// RestaurantSection, CashRegister and GroupOrder must be non-null. Waiter is resolved with
        /// Get, while the other references use TryGet.
        /// </summary>
        public OrderPaymentEvent(
            IUser cashier,
            PastOrder pastOrder,
            IAuthData closeAuth,
            int division)
        {
            Id = pastOrder.PaymentEventId;
            Date = DateTime.Now;
            Auth = closeAuth;
            Waiter = ServiceFactory.Instance.ServerEntities.Get<IUser>(pastOrder.Waiter.Id);
            OrderNum = pastOrder.Number;
            OrderId = pastOrder.OrderId;
            RestaurantSection = TryGetEntity<IRestaurantSection>(pastOrder.RestaurantSection.Id);
            // Example: items with sums without discounts of 100 and 200 and sums with discounts of
            // 90 and 200 give sum 300 and discountSum 10. OrderSum and ReceiptsSum are then 300
            // and OrderSumAfterDiscount is 290.
            decimal sum = pastOrder.Items.Sum(i => i.SumWithoutDiscounts);
            decimal discountSum = sum - pastOrder.Items.Sum(i => i.SumWithDiscounts);
            OrderSum = sum;
            ReceiptsSum = sum;
            OrderSumAfterDiscount = sum - discountSum;

            // A MultiDiscount is unpacked into its parts, and a single discount is added on its
            // own. A part whose discount type is not found locally comes back as null and is
            // dropped by the Where.
            var appliedDiscounts = new List<IAppliedDiscountItem>();
            if (pastOrder.Discount is MultiDiscount multiDiscount)
            {
                appliedDiscounts.AddRange(multiDiscount.Discounts
                    .Select(discount => AddAppliedDiscount(discount, pastOrder.Items))
                );
            }
            else if (pastOrder.Discount != null)
            {
                appliedDiscounts.Add(AddAppliedDiscount(pastOrder.Discount, pastOrder.Items));
            }
            DiscountData = appliedDiscounts.Where(d => d != null).ToList();
            // Measured against the full sum, because no rounding or service-fee split is made for
            // past orders.
            DiscountPercent = DiscountHelper.CalculateDiscountPercent(sum, DiscountData.GetDiscountSum(), true);
            SumCard = pastOrder.SumCard;
            SumCash = pastOrder.SumCash;
            SumCredit = pastOrder.SumCredit;
            SumPrepay = pastOrder.SumPrepay;
            TableNum = pastOrder.TableNumber.ToString();
            IsBanquet = pastOrder.Banquet;
            OpenTime = pastOrder.OpenTime;
            CloseTime = pastOrder.CloseTime;
            PrechequeTime = pastOrder.PrechequeTime;
            NumGuests = pastOrder.NumGuests;
            Cashier = cashier;
            SessionId = pastOrder.CafeSessionId;
            SessionNum = pastOrder.CafeSessionNumber;
            CashRegister = TryGetEntity<ICashRegister>(pastOrder.CashRegister.Id);
            // The price category is kept only when the id is present and the entity is found
            // locally. It is wrapped as manually applied; otherwise priceCategoryData stays null.
            var priceCategory = pastOrder.PriceCategoryId.HasValue
                ? TryGetEntity<IClientPriceCategory>(pastOrder.PriceCategoryId.Value)
                : null;
            if (priceCategory != null)
            {
                priceCategoryData = new ManuallyAppliedPriceCategory(priceCategory);
            }
            IsDelivery = pastOrder.Delivery;
            GroupOrderInfo = new OrderIdAndNum(pastOrder.GroupOrder.OrderId, pastOrder.GroupOrder.OrderNum);
            SourceOrderInfo = pastOrder.SourceOrder != null ? new OrderIdAndNum(pastOrder.SourceOrder.OrderId, pastOrder.SourceOrder.OrderNum) : null;
            VatInvoiceId = pastOrder.VatInvoiceId;
            orderType = pastOrder.OrderType != null ? TryGetEntity<IOrderType>(pastOrder.OrderType.Id) : null;
            Divisions = division > 0 ? division : 1;
            OriginName = pastOrder.OriginName;
            Comment = pastOrder.Comment;
            ExternalNumber = pastOrder.ExternalNumber;
            // Past orders carry no waiter team. ProblemOpName and DocumentPaymentType are also
            // left unset here.
            WaiterTeam = null;
            SetCustomerIds(pastOrder.CustomerIds.ToArray());
            SetFiscalChequeNumbers(pastOrder.FiscalChequeNumbers.ToArray());
            PublicExternalData = pastOrder.PublicExternalData;
            VersionCompatibility = SalesVersionCompatibility.CashServerOrderPaymentEvent;
        }

        /// <summary>
        /// May return null when the id is not found locally, and callers check for that where it
        /// matters.
        /// </summary>
        private static T TryGetEntity<T>(Guid id) where T : class, IServerEntity
        {
            return ServiceFactory.Instance.ServerEntities.TryGet<T>(id);
        }

        /// <summary>
        /// Turns one stored sum correction back into an applied discount, or returns null when its
        /// discount type is not found locally. A manual discount gets User as its source, and its
        /// AuthData.User must then be non-null. Auth data is attached only when that user resolves.
        /// </summary>
        private static AppliedSimpleDiscountItem AddAppliedDiscount(
            OrderSumCorrection discount,
            ICollection<PastOrderItem> items)
        {
            var discountType = TryGetEntity<IBaseDiscountType>(discount.Type.Id);
            if (discountType == null)
                return null;

            var source = discount.Manual ? DiscountSource.User : DiscountSource.Auto;
            var user = discount.Manual ? TryGetEntity<IUser>(discount.AuthData.User.Id) : null;
            var authData = user != null ? new AuthData(user, discount.AuthData.Card) : null;

            var simpleDiscount = new SimpleDiscountItem(discountType, source, authData, service: null);

            // Collects, per item, the amounts recorded under this discount type. Example: item A
            // with sums {T: 5, U: 3} and item B with {T: 2} give, for type T, the pairs (A, 5) and
            // (B, 2). Items whose DiscountSums is null are skipped.
            var itemSums = items
                .Where(item => item.DiscountSums != null)
                .SelectMany(item => item.DiscountSums.Sums
                    .Where(ds => ds.Key.Id == discount.Type.Id)
                    .Select(ds => new Pair<Guid, decimal>(item.Id, ds.Value))
                );

            return new AppliedSimpleDiscountItem(simpleDiscount, itemSums, null);
        }

        /// <summary>
        /// Scans all front-side common groups for order events and dish events tied to this order.
        /// It sorts them by time, keeps each display name only at its first occurrence, and joins
        /// the names with "; ". Example: "Void" at 10:00, "Discount" at 10:05 and "Void" at 10:10
        /// give "Void; Discount".
        /// </summary>
        private void FillProblemOps(IBaseOrder baseOrder)
        {
            var commonGroups = ServiceFactory.Instance.FrontEntities.GetAll<ICommonGroup>().ToList();

            var orderEvents = commonGroups.OfType<OrderEvent>()
                .Where(oe => oe.OrderId == baseOrder.Id)
                .Select(oe => new { oe.DateTime, oe.DisplayName });

            var dishEvents = commonGroups.OfType<DishesEvent>()
                .Where(de => de.OrderId == baseOrder.Id)
                .Select(de => new { de.DateTime, de.DisplayName });

            ProblemOpName = orderEvents.Concat(dishEvents)
                .OrderBy(e => e.DateTime)
                .Select(e => e.DisplayName)
                .Distinct()
                .Join("; ");
        }

        /// <summary>
        /// The base fields are written first. The cast throws InvalidCastException when destination
        /// is not a Brarovo.Data.OrderPaymentEvent. Each reference is cast to its concrete class
        /// before NullSafeConvertTo; a null reference passes the cast as null, but a different
        /// implementation type would throw.
        /// </summary>
        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            var evt = (Brarovo.Data.OrderPaymentEvent) destination;
            evt.Date = Date;
            evt.Auth = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.AuthData>((AuthData) Auth);
            evt.Waiter = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.User>((User) Waiter);
            evt.OrderNum = OrderNum;
            evt.OrderId = OrderId;
            evt.OrderSum = OrderSum;
            evt.ReceiptsSum = ReceiptsSum;
            evt.RestaurantSection = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.RestaurantSection>((Brarovo.CashServer.Data.RestaurantSection) RestaurantSection);
            evt.TableNum = TableNum;
            evt.OrderSumAfterDiscount = OrderSumAfterDiscount;
            evt.OpenTime = OpenTime;
            evt.CloseTime = CloseTime;
            evt.NumGuests = NumGuests;
            evt.PrechequeTime = PrechequeTime;
            evt.ProblemOpName = ProblemOpName;
            // Copied only when set, so the destination keeps its own default otherwise.
            if (VatInvoiceId != null)
                evt.VatInvoiceId = VatInvoiceId.Value;
            evt.Cashier = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.User>((User) Cashier);
            evt.CashRegister = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.CashRegister>((Brarovo.CashServer.Data.CashRegister) CashRegister);
            evt.OrderType = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.OrderType>((Entities.CashServerEntities.OrderType) orderType);
            // Collections are appended to with AddRange, so writing twice into one destination
            // would duplicate entries. ConvertTo always writes into a new instance.
            evt.FiscalChequeNumbers.AddRange(this.fiscalChequeNumbers);
            evt.SumCash = SumCash;
            evt.SumCard = SumCard;
            evt.SumCredit = SumCredit;
            // The group comes from the configuration current at conversion time. Only the session
            // id and number come from the stored event.
            evt.Session = new Brarovo.Data.CafeSessionProperties(IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.Group>((Group) ServiceFactory.Instance.Config.Group.Current), SessionId)
            {
                Number = SessionNum
            };
            evt.SumPrepay = SumPrepay;
            evt.ChangeSum = ChangeSum;
            evt.WriteoffReason = WriteoffReason;
            evt.WriteoffUser = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.User>((User) WriteoffUser);
            evt.DetailedCheque = detailedCheque;
            evt.WriteoffRatio = WriteoffRatio;
            evt.IsBanquet = IsBanquet;
            evt.Counteragent = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.User>((User) Counteragent);
            evt.Storned = Storned;
            evt.IsDelivery = IsDelivery;
            evt.Divisions = Divisions;
            // Dereferenced without a check, so GroupOrderInfo must be non-null here.
            evt.GroupOrder = new OrderGroupInfo(GroupOrderInfo.OrderId, GroupOrderInfo.OrderNum);
            evt.SourceOrder = SourceOrderInfo == null ? null : new OrderSourceInfo(SourceOrderInfo.OrderId, SourceOrderInfo.OrderNum);
            evt.OriginName = OriginName;
            evt.Comment = Comment;
            evt.ExternalNumber = ExternalNumber;
            evt.WaiterTeam = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.WaiterTeam>((Entities.CashServerEntities.WaiterTeam) WaiterTeam);
            evt.PriceCategoryInfo = priceCategoryData?.GetInfoForOrderPaymentEvent();
            evt.PriceCategory = IRmsCompatibleExtensions.NullSafeConvertTo<Brarovo.Data.ClientPriceCategory>((ClientPriceCategory) (priceCategoryData?.PriceCategory));
            evt.OrderDeleted = IsDeleted;
            evt.PublicExternalData.AddRange(PublicExternalData);
            evt.CouponInfos.AddRange(GetCouponInfosField(couponsData));
            evt.VersionCompatibility = VersionCompatibility;

            // Items for which IsDiscount is true go to Discount and the rest go to Increase. Each
            // side becomes null when empty, a single converted correction when it has one item, or
            // a MultiDiscount otherwise. When DiscountData is null, both destination fields keep
            // their defaults.
            if (DiscountData != null)
            {
                var (regularDiscountData, increaseData) = DiscountData.Split(x => x.IsDiscount());
                evt.Discount = GetDiscountFields(regularDiscountData);
                evt.Increase = GetDiscountFields(increaseData);
            }

            // Cleared first, then set to an id-only instance when the payment type is a write-off,
            // configurable or credit type. The destination field is named WriteoffPaymentType for
            // all three. Any other type, or null, leaves it null.
            evt.WriteoffPaymentType = null;
            switch (DocumentPaymentType)
            {
                case PaymentSystem.WriteoffPaymentType _:
                    evt.WriteoffPaymentType = new Brarovo.Data.WriteoffPaymentType {Id = DocumentPaymentType.Id};
                    break;
                case PaymentSystem.ConfigurablePaymentType _:
                    evt.WriteoffPaymentType = new Brarovo.Data.ConfigurablePaymentType {Id = DocumentPaymentType.Id};
                    break;
                case PaymentSystem.CreditPaymentType _:
                    evt.WriteoffPaymentType = new Brarovo.Data.CreditPaymentType {Id = DocumentPaymentType.Id};
                    break;
            }

            // Adds one OrderCustomer row per stored customer id, stamped with this event's Date
            // and the destination's Id.
            evt.Customers.AddRange(customerIds
                .Select(customerId => new OrderCustomer(Date, evt.Id, OrderId, customerId)));
        }

        /// <summary>
        /// Groups coupon infos by series, mapping each series to its list of numbers. Example:
        /// infos (S1, 1), (S1, 2) and (S2, 7) give {S1: [1, 2], S2: [7]}. Null coupons yield an
        /// empty dictionary, and null infos are skipped.
        /// </summary>
        private Dictionary<string, List<string>> GetCouponInfosField(ICollection<IAppliedCoupon> coupons)
        {
            return (coupons ?? Array.Empty<IAppliedCoupon>())
                .Select(c => c.GetInfoForOrderPaymentEvent())
                .Where(info => info != null)
                .GroupBy(info => info.Series)
                .ToDictionary(g => g.Key, g => g.Select(info => info.Number).ToList());
        }

        /// <summary>
        /// Every item is converted against OrderSum, so percent-based conversions use the sum after
        /// rounding and service fees.
        /// </summary>
        private OrderSumCorrection GetDiscountFields(IReadOnlyList<IAppliedDiscountItem> items)
        {
            if (items.Count == 0)
            {
                return null;
            }

            if (items.Count == 1)
            {
                return items[0].ConvertToServerType(OrderSum);
            }

            return ConvertFrontDiscountsToMultiDiscount(items, OrderSum);
        }

        /// <summary>
        /// Only reached with two or more items, so First always has an element. The first converted
        /// correction supplies Type and Status. DiscountPercent is passed in both percent
        /// positions. The parts go into a HashSet, so corrections that compare equal collapse into
        /// one.
        /// </summary>
        private MultiDiscount ConvertFrontDiscountsToMultiDiscount(
            IEnumerable<IAppliedDiscountItem> discountDataCorrected,
            decimal orderSum)
        {
            var discountCorrections = discountDataCorrected.Select(i => i.ConvertToServerType(orderSum)).ToList();
            var mainDiscount = discountCorrections.First();

            return new MultiDiscount(DiscountPercent, null, true, mainDiscount.Type, mainDiscount.Status, DiscountPercent)
            {
                Discounts = new HashSet<OrderSumCorrection>(discountCorrections)
            };
        }

        /// <summary>
        /// Produces a fresh destination, so the AddRange calls in WriteFields start from empty
        /// collections.
        /// </summary>
        public Brarovo.Data.OrderPaymentEvent ConvertTo()
        {
            var paymentEvent = new Brarovo.Data.OrderPaymentEvent();
            WriteFields(paymentEvent);
            return paymentEvent;
        }

        /// <summary>
        /// Sets all four write-off fields together. Counteragent is set separately through
        /// SetCounteragent.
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

        public void SetVatInvoiceId(Guid vatInvoiceId)
        {
            VatInvoiceId = vatInvoiceId;
        }

        /// <summary>
        /// Replaces all four values wholesale, including the dictionary reference. It does not
        /// merge them.
        /// </summary>
        public void Update(string externalNumber, string originName, string comment, Dictionary<string, string> externalData)
        {
            ExternalNumber = externalNumber;
            OriginName = originName;
            Comment = comment;
            PublicExternalData = externalData;
        }

        /// <summary>
        /// Overwrites all four payment sums. Call it before AddPrepay: setting prepay to 50 and
        /// then adding 20 gives 70, while doing it in the reverse order leaves 50.
        /// </summary>
        public void SetPaymentByType(Brarovo.Data.AmountMap<Brarovo.Data.TransactionType> paymentByType)
        {
            SumCard = paymentByType.GetAmount(Brarovo.Data.TransactionType.CARD);
            SumCash = paymentByType.GetAmount(Brarovo.Data.TransactionType.CASH);
            SumCredit = paymentByType.GetAmount(Brarovo.Data.TransactionType.CREDIT);
            SumPrepay = paymentByType.GetAmount(Brarovo.Data.TransactionType.PREPAY);
        }

        public void AddPrepay(decimal sum)
        {
            SumPrepay += sum;
        }

        /// <summary>
        /// Any payment type zeroes OrderSumAfterDiscount. The result sum is therefore lost once
        /// this is called.
        /// </summary>
        public void SetDocumentPaymentType(IPaymentType paymentType)
        {
            OrderSumAfterDiscount = decimal.Zero;
            DocumentPaymentType = paymentType;
        }

        public void SetAuthData(IAuthData authData)
        {
            Auth = authData;
        }

        /// <summary>
        /// Stored by reference and may be null. The CouponsData getter and GetCouponInfosField both
        /// accept null.
        /// </summary>
        public void SetCouponsInfo(ICollection<IAppliedCoupon> coupons)
        {
            couponsData = coupons;
        }

        /// <summary>
        /// An empty string replaces the waiter name when there is no waiter.
        /// </summary>
        public override string ToString()
        {
            return $"OrderPaymentEvent(sessionId={SessionId}, sessionNum={SessionNum}, " +
                $"date={Date}, orderId={OrderId}, orderNum={OrderNum}, " +
                $"resultSum={OrderSumAfterDiscount}," +
                "tableNum='" + TableNum + "', waiter=" + (Waiter?.Name ?? string.Empty) + ")";
        }
    }
}
