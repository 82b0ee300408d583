/*
 * Holds one order item as a serializable event record: the order, the kitchen and sales places,
 * the timestamps, the price, discount and tax figures, the staff, and the deletion details. The
 * record is registered under the data-class name "ItemSaleEvent" and built on BrarovoEvent, which
 * receives the id and date and, in one constructor, the department. The class only stores values:
 * three constructors fill different subsets of fields, and every property reads or writes exactly
 * one field. Only Session and DishInfo refuse null. Several facts are kept twice, as an object and
 * as a separate nullable id, and nothing keeps the two in step, so callers must set both wherever
 * both are read.
 */
namespace Brarovo.Data {
    using System;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Serialization;
    
    
    /// <summary>
    /// Every value sits in a private field behind a get/set property, with no caching or derived
    /// computation, so a property always returns exactly what was last assigned to it.
    /// </summary>
    [DataClassAttribute("ItemSaleEvent")]
    public class ItemSaleEvent : BrarovoEvent, WithSplitVat {
        
        private SalesVersionCompatibility versionCompatibility;
        
        /// <summary>
        /// Taken by no constructor, so it stays null until assigned through PaymentSystemAccount.
        /// </summary>
        private Account paymentSystemAccount;
        
        private System.Guid orderId;
        
        /// <summary>
        /// Holds the OrderPaymentEvent object separately from orderId; the constructors set only
        /// orderId, so this stays null until assigned.
        /// </summary>
        private OrderPaymentEvent order;
        
        private Nullable<System.Guid> sourceEventId;
        
        /// <summary>
        /// Marked NotNullField; the Session setter enforces this by throwing, but the parameterless
        /// constructor leaves it null until it is assigned.
        /// </summary>
        [NotNullFieldAttribute()]
        private CafeSessionProperties session;
        
        private CookingPlaceType cookingPlaceType;
        
        /// <summary>
        /// Stored separately from cookingPlaceType, and neither setter touches the other, so the
        /// object and this id can disagree unless the caller keeps them matched; no constructor
        /// sets this id.
        /// </summary>
        private Nullable<System.Guid> cookingPlaceTypeId;
        
        private RestaurantSection cookingPlace;
        
        private RestaurantSection restaurantSection;
        
        /// <summary>
        /// Like cookingPlaceTypeId, this id is independent of the restaurantSection object and is
        /// set only through its own property.
        /// </summary>
        private Nullable<System.Guid> restaurantSectionId;
        
        private Store store;
        
        /// <summary>
        /// The full constructor takes store but not storeTo, so storeTo is always null on a new
        /// object.
        /// </summary>
        private Store storeTo;
        
        private PaymentType writeoffPaymentType;
        
        private Nullable<System.Guid> paymentTransactionId;
        
        /// <summary>
        /// openTime, printTime and deliverTime are each stored as given, with no ordering enforced
        /// between them, and any of them may be null.
        /// </summary>
        private Nullable<System.DateTime> openTime;
        
        private Nullable<System.DateTime> printTime;
        
        private Nullable<System.DateTime> deliverTime;
        
        /// <summary>
        /// A plain int, so it reads 0 when the short or parameterless constructor is used.
        /// </summary>
        private int orderNum;
        
        /// <summary>
        /// Listed with HasDefaultValue and set to false by all three constructors, so it reads
        /// false rather than null on a new object; OrderBanquet still accepts null afterwards.
        /// </summary>
        [HasDefaultValueAttribute()]
        private Nullable<bool> orderBanquet;
        
        private string tableNum;
        
        private string comment;
        
        private string deletionComment;
        
        [NotNullFieldAttribute()]
        private Product dishInfo;
        
        private ProductSize dishSize;
        
        /// <summary>
        /// dishPrice, dishAmount and dishSum are stored independently, and nothing here computes
        /// one from the others. For example, a price of 5 and an amount of 3 yield a dishSum of 15
        /// only if the caller passes 15.
        /// </summary>
        private Nullable<decimal> dishPrice;
        
        private Nullable<decimal> dishAmount;
        
        /// <summary>
        /// Non-nullable, unlike dishSum and dishPrice, so it reads 0 when not given; it is one of
        /// the few values that both the full and the short constructor require.
        /// </summary>
        [HasDefaultValueAttribute()]
        private decimal payableAmount;
        
        private Nullable<decimal> dishSum;
        
        private Nullable<decimal> discount;
        
        private Nullable<decimal> discountSum;
        
        private Nullable<decimal> increase;
        
        private Nullable<decimal> increaseSum;
        
        /// <summary>
        /// Taken by no constructor, unlike the single discount and increase values beside it, so it
        /// stays null until assigned.
        /// </summary>
        private DiscountSums discountSums;
        
        private Nullable<decimal> dishDiscountSum;
        
        /// <summary>
        /// nds, ndsSum and ndsSumFiscal start at 0 and ndsEnabled at false in every constructor;
        /// ndsInPrice has no default and stays null unless it is passed to the full constructor or
        /// set.
        /// </summary>
        [HasDefaultValueAttribute()]
        private Nullable<decimal> nds;
        
        [HasDefaultValueAttribute()]
        private Nullable<decimal> ndsSum;
        
        private Nullable<bool> ndsInPrice;
        
        [HasDefaultValueAttribute()]
        private Nullable<decimal> ndsSumFiscal;
        
        private TaxCategory taxCategory;
        
        /// <summary>
        /// Five numbered local-tax slots, each made of an info object and a nullable in-price flag;
        /// the full constructor accepts only the five flags, so the LocalTaxInfo objects must be
        /// assigned through their properties.
        /// </summary>
        private LocalTaxInfo localTaxInfo1;
        
        private Nullable<bool> localTax1InPrice;
        
        private LocalTaxInfo localTaxInfo2;
        
        private Nullable<bool> localTax2InPrice;
        
        private LocalTaxInfo localTaxInfo3;
        
        private Nullable<bool> localTax3InPrice;
        
        private LocalTaxInfo localTaxInfo4;
        
        private Nullable<bool> localTax4InPrice;
        
        private LocalTaxInfo localTaxInfo5;
        
        private Nullable<bool> localTax5InPrice;
        
        /// <summary>
        /// Marked HasDefaultValue but assigned by no constructor; as a bool it starts false, and
        /// the SplitVat setter is the only way to change it.
        /// </summary>
        [HasDefaultValueAttribute()]
        private bool splitVat;
        
        private User waiter;
        
        /// <summary>
        /// waiterId is independent of waiter: the full constructor sets only waiter, so this id
        /// reads null until it is set directly.
        /// </summary>
        private Nullable<System.Guid> waiterId;
        
        private User incomeSupplier;
        
        private int prechequeGuestNum;
        
        private string deletionMethodId;
        
        /// <summary>
        /// removalTypeId and removalType are both taken by the full constructor but change
        /// independently afterwards.
        /// </summary>
        private Nullable<int> removalTypeId;
        
        private RemovalType removalType;
        
        private DishDeletionStatus deletedWithWriteoff;
        
        private Product soldWithDish;
        
        [HasDefaultValueAttribute()]
        private Nullable<bool> ndsEnabled;
        
        private Nullable<System.Guid> soldWithItem;
        
        /// <summary>
        /// Nullable and never set by a constructor, so it reads null rather than false on a new
        /// object.
        /// </summary>
        private Nullable<bool> processed;
        
        private bool boughtFromCashdesk;
        
        private Conception conception;
        
        /// <summary>
        /// conception and conceptionId are both set only through properties and are stored
        /// separately.
        /// </summary>
        private Nullable<System.Guid> conceptionId;
        
        /// <summary>
        /// Assigns only the five defaults shared by all constructors; every other field, including
        /// the NotNull session and dishInfo, keeps its type default until it is filled property by
        /// property.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because" +
            " it is intended for RPC purposes only.")]
        public ItemSaleEvent() {
            this.orderBanquet = false;
            this.nds = 0;
            this.ndsSum = 0;
            this.ndsSumFiscal = 0;
            this.ndsEnabled = false;
        }
        
        /// <summary>
        /// Passes id, department and date to BrarovoEvent and copies each remaining argument into
        /// its matching field. Fields it does not take stay unset: paymentSystemAccount, order,
        /// sourceEventId, storeTo, comment, dishSize, discountSums, taxCategory, the five
        /// LocalTaxInfo slots, the id companions, soldWithDish and conception.
        /// </summary>
        public ItemSaleEvent(System.Guid id, DepartmentEntity department, System.DateTime date, SalesVersionCompatibility versionCompatibility, System.Guid orderId, CafeSessionProperties session, CookingPlaceType cookingPlaceType, RestaurantSection cookingPlace, RestaurantSection restaurantSection, Store store, PaymentType writeoffPaymentType, Nullable<System.DateTime> openTime, Nullable<System.DateTime> printTime, Nullable<System.DateTime> deliverTime, int orderNum, string tableNum, Product dishInfo, Nullable<decimal> dishPrice, Nullable<decimal> dishAmount, decimal payableAmount, Nullable<decimal> dishSum, Nullable<decimal> discount, Nullable<decimal> discountSum, Nullable<decimal> increase, Nullable<decimal> increaseSum, Nullable<decimal> dishDiscountSum, Nullable<bool> ndsInPrice, Nullable<bool> localTax1InPrice, Nullable<bool> localTax2InPrice, Nullable<bool> localTax3InPrice, Nullable<bool> localTax4InPrice, Nullable<bool> localTax5InPrice, User waiter, int prechequeGuestNum, string deletionMethodId, Nullable<int> removalTypeId, RemovalType removalType, DishDeletionStatus deletedWithWriteoff, bool boughtFromCashdesk) : 
                base(id, department, date) {
            // These five assignments are repeated in every constructor; a new constructor must
            // copy them, or orderBanquet, nds, ndsSum, ndsSumFiscal and ndsEnabled will read null
            // instead of 0 or false.
            this.orderBanquet = false;
            this.nds = 0;
            this.ndsSum = 0;
            this.ndsSumFiscal = 0;
            this.ndsEnabled = false;
            this.versionCompatibility = versionCompatibility;
            this.orderId = orderId;
            this.session = session;
            this.cookingPlaceType = cookingPlaceType;
            this.cookingPlace = cookingPlace;
            this.restaurantSection = restaurantSection;
            this.store = store;
            this.writeoffPaymentType = writeoffPaymentType;
            this.openTime = openTime;
            this.printTime = printTime;
            this.deliverTime = deliverTime;
            this.orderNum = orderNum;
            this.tableNum = tableNum;
            this.dishInfo = dishInfo;
            this.dishPrice = dishPrice;
            this.dishAmount = dishAmount;
            this.payableAmount = payableAmount;
            this.dishSum = dishSum;
            this.discount = discount;
            this.discountSum = discountSum;
            this.increase = increase;
            this.increaseSum = increaseSum;
            this.dishDiscountSum = dishDiscountSum;
            this.ndsInPrice = ndsInPrice;
            this.localTax1InPrice = localTax1InPrice;
            this.localTax2InPrice = localTax2InPrice;
            this.localTax3InPrice = localTax3InPrice;
            this.localTax4InPrice = localTax4InPrice;
            this.localTax5InPrice = localTax5InPrice;
            this.waiter = waiter;
            this.prechequeGuestNum = prechequeGuestNum;
            this.deletionMethodId = deletionMethodId;
            this.removalTypeId = removalTypeId;
            this.removalType = removalType;
            this.deletedWithWriteoff = deletedWithWriteoff;
            this.boughtFromCashdesk = boughtFromCashdesk;
        }
        
        /// <summary>
        /// The short form calls the base constructor without a department and fills only the six
        /// values after date. All place, time, price, tax and waiter fields stay at their type
        /// defaults: for example, a payableAmount of 12.50 is stored as given while dishSum stays
        /// null.
        /// </summary>
        public ItemSaleEvent(System.Guid id, System.DateTime date, SalesVersionCompatibility versionCompatibility, System.Guid orderId, CafeSessionProperties session, Product dishInfo, decimal payableAmount, bool boughtFromCashdesk) : 
                base(id, date) {
            this.orderBanquet = false;
            this.nds = 0;
            this.ndsSum = 0;
            this.ndsSumFiscal = 0;
            this.ndsEnabled = false;
            this.versionCompatibility = versionCompatibility;
            this.orderId = orderId;
            this.session = session;
            this.dishInfo = dishInfo;
            this.payableAmount = payableAmount;
            this.boughtFromCashdesk = boughtFromCashdesk;
        }
        
        public SalesVersionCompatibility VersionCompatibility {
            get {
                return this.versionCompatibility;
            }
            set {
                this.versionCompatibility = value;
            }
        }
        
        public Account PaymentSystemAccount {
            get {
                return this.paymentSystemAccount;
            }
            set {
                this.paymentSystemAccount = value;
            }
        }
        
        public System.Guid OrderId {
            get {
                return this.orderId;
            }
            set {
                this.orderId = value;
            }
        }
        
        public OrderPaymentEvent Order {
            get {
                return this.order;
            }
            set {
                this.order = value;
            }
        }
        
        public Nullable<System.Guid> SourceEventId {
            get {
                return this.sourceEventId;
            }
            set {
                this.sourceEventId = value;
            }
        }
        
        public CafeSessionProperties Session {
            get {
                return this.session;
            }
            set {
                // Rejects null so the NotNull marking on session holds after any property
                // assignment; because the throw comes before the write, a rejected value leaves
                // the previous session in place.
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.session = value;
            }
        }
        
        public CookingPlaceType CookingPlaceType {
            get {
                return this.cookingPlaceType;
            }
            set {
                this.cookingPlaceType = value;
            }
        }
        
        public Nullable<System.Guid> CookingPlaceTypeId {
            get {
                return this.cookingPlaceTypeId;
            }
            set {
                this.cookingPlaceTypeId = value;
            }
        }
        
        public RestaurantSection CookingPlace {
            get {
                return this.cookingPlace;
            }
            set {
                this.cookingPlace = value;
            }
        }
        
        public RestaurantSection RestaurantSection {
            get {
                return this.restaurantSection;
            }
            set {
                this.restaurantSection = value;
            }
        }
        
        public Nullable<System.Guid> RestaurantSectionId {
            get {
                return this.restaurantSectionId;
            }
            set {
                this.restaurantSectionId = value;
            }
        }
        
        public Store Store {
            get {
                return this.store;
            }
            set {
                this.store = value;
            }
        }
        
        public Store StoreTo {
            get {
                return this.storeTo;
            }
            set {
                this.storeTo = value;
            }
        }
        
        public PaymentType WriteoffPaymentType {
            get {
                return this.writeoffPaymentType;
            }
            set {
                this.writeoffPaymentType = value;
            }
        }
        
        public Nullable<System.Guid> PaymentTransactionId {
            get {
                return this.paymentTransactionId;
            }
            set {
                this.paymentTransactionId = value;
            }
        }
        
        public Nullable<System.DateTime> OpenTime {
            get {
                return this.openTime;
            }
            set {
                this.openTime = value;
            }
        }
        
        public Nullable<System.DateTime> PrintTime {
            get {
                return this.printTime;
            }
            set {
                this.printTime = value;
            }
        }
        
        public Nullable<System.DateTime> DeliverTime {
            get {
                return this.deliverTime;
            }
            set {
                this.deliverTime = value;
            }
        }
        
        public int OrderNum {
            get {
                return this.orderNum;
            }
            set {
                this.orderNum = value;
            }
        }
        
        public Nullable<bool> OrderBanquet {
            get {
                return this.orderBanquet;
            }
            set {
                this.orderBanquet = value;
            }
        }
        
        public string TableNum {
            get {
                return this.tableNum;
            }
            set {
                this.tableNum = value;
            }
        }
        
        public string Comment {
            get {
                return this.comment;
            }
            set {
                this.comment = value;
            }
        }
        
        public string DeletionComment {
            get {
                return this.deletionComment;
            }
            set {
                this.deletionComment = value;
            }
        }
        
        public Product DishInfo {
            get {
                return this.dishInfo;
            }
            set {
                // Same guard as Session: a null throws before the write, so dishInfo keeps its
                // previous value.
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.dishInfo = value;
            }
        }
        
        public ProductSize DishSize {
            get {
                return this.dishSize;
            }
            set {
                this.dishSize = value;
            }
        }
        
        public Nullable<decimal> DishPrice {
            get {
                return this.dishPrice;
            }
            set {
                this.dishPrice = value;
            }
        }
        
        public Nullable<decimal> DishAmount {
            get {
                return this.dishAmount;
            }
            set {
                this.dishAmount = value;
            }
        }
        
        public decimal PayableAmount {
            get {
                return this.payableAmount;
            }
            set {
                this.payableAmount = value;
            }
        }
        
        public Nullable<decimal> DishSum {
            get {
                return this.dishSum;
            }
            set {
                this.dishSum = value;
            }
        }
        
        public Nullable<decimal> Discount {
            get {
                return this.discount;
            }
            set {
                this.discount = value;
            }
        }
        
        public Nullable<decimal> DiscountSum {
            get {
                return this.discountSum;
            }
            set {
                this.discountSum = value;
            }
        }
        
        public Nullable<decimal> Increase {
            get {
                return this.increase;
            }
            set {
                this.increase = value;
            }
        }
        
        public Nullable<decimal> IncreaseSum {
            get {
                return this.increaseSum;
            }
            set {
                this.increaseSum = value;
            }
        }
        
        public DiscountSums DiscountSums {
            get {
                return this.discountSums;
            }
            set {
                this.discountSums = value;
            }
        }
        
        public Nullable<decimal> DishDiscountSum {
            get {
                return this.dishDiscountSum;
            }
            set {
                this.dishDiscountSum = value;
            }
        }
        
        /// <summary>
        /// Returns 0 on a new object rather than null because every constructor sets it; NdsSum and
        /// NdsSumFiscal behave the same way.
        /// </summary>
        public Nullable<decimal> Nds {
            get {
                return this.nds;
            }
            set {
                this.nds = value;
            }
        }
        
        public Nullable<decimal> NdsSum {
            get {
                return this.ndsSum;
            }
            set {
                this.ndsSum = value;
            }
        }
        
        public Nullable<bool> NdsInPrice {
            get {
                return this.ndsInPrice;
            }
            set {
                this.ndsInPrice = value;
            }
        }
        
        public Nullable<decimal> NdsSumFiscal {
            get {
                return this.ndsSumFiscal;
            }
            set {
                this.ndsSumFiscal = value;
            }
        }
        
        public TaxCategory TaxCategory {
            get {
                return this.taxCategory;
            }
            set {
                this.taxCategory = value;
            }
        }
        
        /// <summary>
        /// Not filled by any constructor, so each of the five LocalTaxInfo properties reads null
        /// until it is set, even when its matching in-price flag was passed in.
        /// </summary>
        public LocalTaxInfo LocalTaxInfo1 {
            get {
                return this.localTaxInfo1;
            }
            set {
                this.localTaxInfo1 = value;
            }
        }
        
        public Nullable<bool> LocalTax1InPrice {
            get {
                return this.localTax1InPrice;
            }
            set {
                this.localTax1InPrice = value;
            }
        }
        
        public LocalTaxInfo LocalTaxInfo2 {
            get {
                return this.localTaxInfo2;
            }
            set {
                this.localTaxInfo2 = value;
            }
        }
        
        public Nullable<bool> LocalTax2InPrice {
            get {
                return this.localTax2InPrice;
            }
            set {
                this.localTax2InPrice = value;
            }
        }
        
        public LocalTaxInfo LocalTaxInfo3 {
            get {
                return this.localTaxInfo3;
            }
            set {
                this.localTaxInfo3 = value;
            }
        }
        
        public Nullable<bool> LocalTax3InPrice {
            get {
                return this.localTax3InPrice;
            }
            set {
                this.localTax3InPrice = value;
            }
        }
        
        public LocalTaxInfo LocalTaxInfo4 {
            get {
                return this.localTaxInfo4;
            }
            set {
                this.localTaxInfo4 = value;
            }
        }
        
        public Nullable<bool> LocalTax4InPrice {
            get {
                return this.localTax4InPrice;
            }
            set {
                this.localTax4InPrice = value;
            }
        }
        
        public LocalTaxInfo LocalTaxInfo5 {
            get {
                return this.localTaxInfo5;
            }
            set {
                this.localTaxInfo5 = value;
            }
        }
        
        public Nullable<bool> LocalTax5InPrice {
            get {
                return this.localTax5InPrice;
            }
            set {
                this.localTax5InPrice = value;
            }
        }
        
        /// <summary>
        /// A plain bool, so unlike the nullable tax flags it can never be null.
        /// </summary>
        public bool SplitVat {
            get {
                return this.splitVat;
            }
            set {
                this.splitVat = value;
            }
        }
        
        public User Waiter {
            get {
                return this.waiter;
            }
            set {
                this.waiter = value;
            }
        }
        
        /// <summary>
        /// Assigning Waiter does not change this id, and this setter does not change Waiter.
        /// </summary>
        public Nullable<System.Guid> WaiterId {
            get {
                return this.waiterId;
            }
            set {
                this.waiterId = value;
            }
        }
        
        public User IncomeSupplier {
            get {
                return this.incomeSupplier;
            }
            set {
                this.incomeSupplier = value;
            }
        }
        
        public int PrechequeGuestNum {
            get {
                return this.prechequeGuestNum;
            }
            set {
                this.prechequeGuestNum = value;
            }
        }
        
        public string DeletionMethodId {
            get {
                return this.deletionMethodId;
            }
            set {
                this.deletionMethodId = value;
            }
        }
        
        public Nullable<int> RemovalTypeId {
            get {
                return this.removalTypeId;
            }
            set {
                this.removalTypeId = value;
            }
        }
        
        /// <summary>
        /// A later change to RemovalType leaves RemovalTypeId as it was, and the reverse holds too.
        /// </summary>
        public RemovalType RemovalType {
            get {
                return this.removalType;
            }
            set {
                this.removalType = value;
            }
        }
        
        public DishDeletionStatus DeletedWithWriteoff {
            get {
                return this.deletedWithWriteoff;
            }
            set {
                this.deletedWithWriteoff = value;
            }
        }
        
        public Product SoldWithDish {
            get {
                return this.soldWithDish;
            }
            set {
                this.soldWithDish = value;
            }
        }
        
        /// <summary>
        /// Starts false in every constructor and is taken by none of them, so only this setter can
        /// turn it on.
        /// </summary>
        public Nullable<bool> NdsEnabled {
            get {
                return this.ndsEnabled;
            }
            set {
                this.ndsEnabled = value;
            }
        }
        
        /// <summary>
        /// Holds a Guid, while SoldWithDish holds a Product; no constructor fills either one, and
        /// nothing ties the two together.
        /// </summary>
        public Nullable<System.Guid> SoldWithItem {
            get {
                return this.soldWithItem;
            }
            set {
                this.soldWithItem = value;
            }
        }
        
        public Nullable<bool> Processed {
            get {
                return this.processed;
            }
            set {
                this.processed = value;
            }
        }
        
        public bool BoughtFromCashdesk {
            get {
                return this.boughtFromCashdesk;
            }
            set {
                this.boughtFromCashdesk = value;
            }
        }
        
        public Conception Conception {
            get {
                return this.conception;
            }
            set {
                this.conception = value;
            }
        }
        
        /// <summary>
        /// Set only through this property; assigning Conception leaves it unchanged.
        /// </summary>
        public Nullable<System.Guid> ConceptionId {
            get {
                return this.conceptionId;
            }
            set {
                this.conceptionId = value;
            }
        }
    }
}
