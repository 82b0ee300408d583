/*
 * Stands in for a modifier whose amount is zero, so it can sit beside real modifiers behind the
 * shared modifier interface even though it wraps no order item. Its fixed data (product, rank,
 * default amount and display flags) comes from IZeroAmountModifierData at construction, and most
 * other values are read from the owning cooking item on each access. Five values need change
 * notification: Deleted, ProcessingStatus, Kitchen, TimeLeft and ElapsedTime. These are mirrored
 * from the owner through a static dependency tracker that the constructor starts. The model always
 * reports a zero amount, a Cancelled status and non-separate cooking, and it ignores every preview
 * update.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Src;

namespace IxteMex.Model.Kitchen {
    internal sealed class KitchenOrderItemModifierWithZeroAmountModel : DisposableModelBase<KitchenOrderItemModifierWithZeroAmountModel>,
                                                                         IKitchenOrderItemModifierModel {
        /// <summary>
        /// Built once in the static constructor and shared by all instances. Each instance
        /// subscribes to it through StartTracking in its constructor.
        /// </summary>
        private static readonly DependenciesTracker<KitchenOrderItemModifierWithZeroAmountModel> Tracker;

        /// <summary>
        /// The change callback copies each new value into _deleted_cached, so the Deleted getter
        /// reads a plain field instead of calling GetValue.
        /// </summary>
        private static readonly DependencyPropertyKey DeletedPropertyKey =
            RegisterReadOnly(o => o.Deleted, DeletedChanged_UpdateCache);

        public static readonly DependencyProperty DeletedProperty = DeletedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ProcessingStatusPropertyKey =
            RegisterReadOnly(o => o.ProcessingStatus, ProductProcessingStatus.Idle, ProcessingStatusChanged_UpdateCache);

        public static readonly DependencyProperty ProcessingStatusProperty = ProcessingStatusPropertyKey.DependencyProperty;

        /// <summary>
        /// Unlike Deleted and ProcessingStatus, Kitchen, TimeLeft and ElapsedTime have no cache
        /// callback; their getters call GetValue.
        /// </summary>
        private static readonly DependencyPropertyKey KitchenPropertyKey = RegisterReadOnly(o => o.Kitchen);

        public static readonly DependencyProperty KitchenProperty = KitchenPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey TimeLeftPropertyKey = RegisterReadOnly(o => o.TimeLeft, TimeSpan.Zero);

        public static readonly DependencyProperty TimeLeftProperty = TimeLeftPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ElapsedTimePropertyKey = RegisterReadOnly(o => o.ElapsedTime);

        public static readonly DependencyProperty ElapsedTimeProperty = ElapsedTimePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey СookingWasStartedByWaiterPropertyKey =
            RegisterReadOnly(o => o.СookingWasStartedByWaiter);

        public static readonly DependencyProperty СookingWasStartedByWaiterProperty = СookingWasStartedByWaiterPropertyKey.DependencyProperty;

        /// <summary>
        /// These are plain pass-through getters, not dependency properties. They read the owner on
        /// every access and are not part of the tracker.
        /// </summary>
        public bool IsFromAdjacentSection {
            get {
                return owner.IsFromAdjacentSection;
            }
        }

        public string FastCode {
            get {
                return owner.FastCode;
            }
        }

        static KitchenOrderItemModifierWithZeroAmountModel() {
            // A path from this model to its owner field. Combined with each owner property below,
            // it tells the tracker which owner property change should recompute which local key.
            var p = ObjectPath.Create<KitchenOrderItemModifierWithZeroAmountModel>(o => o.owner);

            // Static field initializers run before this constructor body, so every property key
            // used here is already registered. Each AddDependency pairs a local read-only key with
            // a resolver that reads the owner's value and with the owner path to watch. For
            // example, a change to the owner's TimeLeft recomputes TimeLeft here.
            Tracker =
                new DependenciesTracker<KitchenOrderItemModifierWithZeroAmountModel>().AddDependency(
                    DeletedPropertyKey, m => m.owner.Deleted, p.Combine(KitchenOrderItemModel.DeletedProperty)).AddDependency(
                    ProcessingStatusPropertyKey, m => m.owner.ProcessingStatus, p.Combine(KitchenOrderItemModel.ProcessingStatusProperty))
                .AddDependency(KitchenPropertyKey, m => m.owner.Kitchen, p.Combine(KitchenOrderItemModel.KitchenProperty)).AddDependency(
                    TimeLeftPropertyKey, m => m.owner.TimeLeft, p.Combine(KitchenOrderItemModel.TimeLeftProperty)).AddDependency(
                    ElapsedTimePropertyKey, m => m.owner.ElapsedTime, p.Combine(KitchenOrderItemModel.ElapsedTimeProperty));
        }

        private readonly Guid id;
        private readonly KitchenOrderItemCookingModel owner;
        private readonly KitchenOrderItemCompoundComponentModel ownerComponent;
        private readonly IProductModel product;
        private readonly CompoundOrderRank orderRank;
        private readonly int defaultAmount;
        private readonly bool amountIndependentOfParentAmount;
        private readonly bool hideIfDefaultAmount;

        internal KitchenOrderItemModifierWithZeroAmountModel(
            KitchenOrderItemCookingModel owner,
            KitchenOrderItemCompoundComponentModel ownerComponent, IZeroAmountModifierData zeroAmountModifierData) {
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }

            if (zeroAmountModifierData == null) {
                throw new ArgumentNullException("zeroAmountModifierData");
            }

            // A fresh Guid is made for each instance. Recreating the model for the same modifier
            // gives a different Id, so the Id identifies this object, not the modifier data.
            id = Guid.NewGuid();
            this.owner = owner;
            this.ownerComponent = ownerComponent;
            // The product is looked up once by the data's product id; ToLogString later reads its
            // Name.
            product = ModelFactory.AllProducts.GetProduct(zeroAmountModifierData.Product.Id);
            orderRank = zeroAmountModifierData.OrderRank;
            defaultAmount = zeroAmountModifierData.DefaultAmount;
            amountIndependentOfParentAmount = zeroAmountModifierData.AmountIndependentOfParentAmount;
            hideIfDefaultAmount = zeroAmountModifierData.HideIfDefaultAmount;

            // Must come after owner is assigned, because the tracker's resolvers dereference owner
            // when they compute the mirrored values.
            StartTracking(Tracker);
        }

        public Guid Id {
            get {
                return id;
            }
        }

        public IKitchenOrderModel Order {
            get {
                return owner.Order;
            }
        }

        public IProductModel Product {
            get {
                return product;
            }
        }

        public DateTime? EstimatedCookingBeginTime {
            get {
                return owner.EstimatedCookingBeginTime;
            }
        }

        public DateTime PrintTime {
            get {
                return owner.PrintTime;
            }
        }

        public int Course {
            get {
                return owner.Course;
            }
        }

        public IKitchenOrderCombo ComboInfo {
            get {
                return owner.ComboInfo;
            }
        }

        public int ServeGroupNumber {
            get {
                return owner.ServeGroupNumber;
            }
        }

        public bool PrintedOnly {
            get {
                return owner.PrintedOnly;
            }
        }

        /// <summary>
        /// Always false, which is why GetCookingTime below uses the owner's cooking time without
        /// checking a separate flag.
        /// </summary>
        public bool IsSeparate {
            get {
                return false;
            }
        }

        public int Revision {
            get {
                return owner.Revision;
            }
        }

        public DateTime? Processing1BeginTime {
            get {
                return owner.Processing1BeginTime;
            }
        }

        public DateTime? Processing2BeginTime {
            get {
                return owner.Processing2BeginTime;
            }
        }

        public DateTime? Processing3BeginTime {
            get {
                return owner.Processing3BeginTime;
            }
        }

        public DateTime? Processing4BeginTime {
            get {
                return owner.Processing4BeginTime;
            }
        }

        public DateTime? ProcessingCompletedTime {
            get {
                return owner.ProcessingCompletedTime;
            }
        }

        public DateTime? ServeTime {
            get {
                return owner.ServeTime;
            }
        }

        public DateTime? DeleteTime {
            get {
                return owner.DeleteTime;
            }
        }

        public TimeStamp LastStatusUpdateTick {
            get {
                return owner.LastStatusUpdateTick;
            }
        }

        /// <summary>
        /// Code reading this model through the shared modifier interface must not touch this
        /// property, because it throws on every call.
        /// </summary>
        public IKitchenOrderItem KitchenOrderItem {
            get {
                // This model isn't based on IKitchenOrderItem
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Fixed at zero. AmountString below formats this zero against the stored default amount
        /// and hide flag, recomputing the text on every read.
        /// </summary>
        public decimal Amount {
            get {
                return decimal.Zero;
            }
        }

        public string AmountString {
            get {
                return ModifiersHelper.CalculateModifierAmountString(
                    Amount, defaultAmount, hideIfDefaultAmount, false, amountIndependentOfParentAmount);
            }
        }

        public IKitchenOrderItemCookingModel Owner {
            get {
                return owner;
            }
        }

        public IKitchenOrderItemCompoundComponentModel OwnerComponent {
            get {
                return ownerComponent;
            }
        }

        public CompoundOrderRank OrderRank {
            get {
                return orderRank;
            }
        }

        public IProductSize ProductSize {
            get {
                return owner.ProductSize;
            }
        }

        /// <summary>
        /// Always Cancelled, whatever values the tracker mirrors into ProcessingStatus and Deleted.
        /// </summary>
        public KitchenProductStatus Status {
            get {
                return KitchenProductStatus.Cancelled;
            }
        }

        public TimeSpan GetCookingTime(bool isTimePeak) {
            return owner.GetCookingTime(isTimePeak);
        }

        /// <summary>
        /// No-op: this model's processing status comes from the owner through the tracker, so
        /// pushed status previews are dropped.
        /// </summary>
        public void UpdateStatusPreview(
            ProductProcessingStatus newStatus, int? newRevision, DateTime? processing1BeginTime, DateTime? processing2BeginTime,
            DateTime? processing3BeginTime, DateTime? processing4BeginTime, DateTime? processingCompletedTime, DateTime? serveTime,
            TimeStamp now) {}

        /// <summary>
        /// Amount previews are dropped too, so Amount stays zero.
        /// </summary>
        public void UpdateAmountPreview(decimal newAmount, int newRevision) {}

        public void UpdateModifierAmountPreview(decimal newAmount) {}

        /// <summary>
        /// Also a no-op, since IsFromAdjacentSection is read from the owner on every access.
        /// </summary>
        public void UpdateAdjacentFlag(bool newVal) {}

        public string ToActionLogString() {
            return ToString();
        }

        public string ToLogString() {
            // Produces the product name, then the Id in parentheses, then " - deleted".
            return string.Format("{0} ({1}) - deleted", product.Name, Id);
        }

        // ==================================================================================================
        // = deleted

        private bool _deleted_cached;

        public bool Deleted {
            get {
                return _deleted_cached;
            }
        }

        /// <summary>
        /// Called by the dependency-property system when the tracker writes a new Deleted value. It
        /// keeps _deleted_cached equal to the property value.
        /// </summary>
        private static void DeletedChanged_UpdateCache(KitchenOrderItemModifierWithZeroAmountModel self, DpChangedEventArgs<bool> e) {
            self._deleted_cached = e.NewValue;
        }

        // ==================================================================================================
        // = processingStatus

        private ProductProcessingStatus _processingStatus_cached;

        public ProductProcessingStatus ProcessingStatus {
            get {
                return _processingStatus_cached;
            }
        }

        /// <summary>
        /// Uses the same caching pattern as Deleted. Until the first callback, the field holds the
        /// enum's default value.
        /// </summary>
        private static void ProcessingStatusChanged_UpdateCache(
            KitchenOrderItemModifierWithZeroAmountModel self, DpChangedEventArgs<ProductProcessingStatus> e) {
            self._processingStatus_cached = e.NewValue;
        }

        // ==================================================================================================
        // = kitchen

        public ISectionModel Kitchen {
            // Reads the tracked dependency property, which the tracker recomputes when the owner's
            // Kitchen changes.
            get {
                return (ISectionModel) GetValue(KitchenProperty);
            }
        }

        // ==================================================================================================
        // = timeLeft

        public TimeSpan TimeLeft {
            get {
                return (TimeSpan) GetValue(TimeLeftProperty);
            }
        }

        // ==================================================================================================
        // = elapsedTime

        public TimeSpan ElapsedTime {
            get {
                return (TimeSpan) GetValue(ElapsedTimeProperty);
            }
        }

        // ==================================================================================================
        // = сookingWasStartedByWaiter

        public bool СookingWasStartedByWaiter {
            get {
                return (bool) GetValue(СookingWasStartedByWaiterProperty);
            }
            private set {
                SetValue(СookingWasStartedByWaiterPropertyKey, value);
            }
        }
    }
}
