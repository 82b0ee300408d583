/*
 * Presents one product line of an order to the UI and keeps it in step with the
 * IProductOrderItemBuilder it wraps. Update copies times, course, commodity mark, combo and state
 * from the builder. It then reconciles the modifier, comment and mix models, which are merged into
 * one sorted Children list. A static dependency tracker, registered once and started per instance,
 * recomputes the read-only flags and prices whenever the properties they depend on change.
 * Available modifiers are built once, and only while the item is still in the Added state; leaving
 * Added empties them, and the state setter refuses a return to Added unless the order is updating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Windows;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.ValueConverters;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using log4net;

namespace IxteMex.Model
{
    internal sealed class OrderItemProductModel : OrderItemWithChildrenModelBase, IMessageTooltipDataModel, IOrderItemProductModel, IHasAllergenGroups, IHasProduct
    {
        #region Поля, статик-конструкторы

        /// <summary>
        /// Used only by Update, to log a combo that the order's combo models do not contain.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OrderItemProductModel>();

        /// <summary>
        /// Simple modifiers offered for selection, built by FillAvailableModifiersIfRequired;
        /// disposed and cleared by OnStateChanged when the item leaves the Added state.
        /// </summary>
        private List<IAvailableSimpleModifierModel> availableSimpleModifiers;

        /// <summary>
        /// Top-level modifiers: simple modifiers and group modifiers, each group holding its own
        /// child modifiers. LinearModifiers flattens this into leaves.
        /// </summary>
        private readonly EntityObservableSet<IOrderItemModifierModel> modifiers;

        /// <summary>
        /// Holds zero or one comment model; Comment reads it with SingleOrDefault, which throws if
        /// two items are ever present. It is a collection so that it can take part in the children
        /// composite.
        /// </summary>
        private readonly ObservableCollectionEx<IOrderItemModel> commentSingleValueCollection;
        /// <summary>
        /// Holds zero or one mix model, read through the tracked Mix property; AddMix refuses to
        /// add a second one.
        /// </summary>
        private readonly ObservableCollectionEx<IOrderItemModel> mixSingleValueCollection;

        /// <summary>
        /// Comment, modifiers and mix merged into one view and ordered by ProductChildrenComparer:
        /// the comment first, modifiers by rank, the mix last.
        /// </summary>
        private readonly ReadOnlySortingObservableCollection<IOrderItemModel> children;

        /// <summary>
        /// Set from the builder's ServeTime in Update and Serve; the tooltip shows the minutes
        /// elapsed since this time for served items.
        /// </summary>
        private static readonly DependencyPropertyKey CookingServeTimePropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(
                o => o.CookingServeTime);
        public static readonly DependencyProperty CookingServeTimeProperty =
            CookingServeTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to 1. OnCourseChanged writes every change made outside an update back to the
        /// builder, and raises a course-changed event when the value really differs.
        /// </summary>
        public static readonly DependencyProperty CourseProperty =
            DependencyPropertyHelper<OrderItemProductModel>.Register(
                o => o.Course, 1,
                (self, e) => self.OnCourseChanged(e));

        /// <summary>
        /// Computed by the tracker as the single item of mixSingleValueCollection, or null when
        /// that collection is empty.
        /// </summary>
        private static readonly DependencyPropertyKey MixPropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(
                o => o.Mix);
        public static readonly DependencyProperty MixProperty =
            MixPropertyKey.DependencyProperty;

        /// <summary>
        /// Copied from the builder by UpdateProductSize; a change re-evaluates ProductNameWithSize.
        /// </summary>
        private static readonly DependencyPropertyKey ProductSizePropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(
                o => o.ProductSize);
        public static readonly DependencyProperty ProductSizeProperty =
            ProductSizePropertyKey.DependencyProperty;

        /// <summary>
        /// Set in Update from the order's combo models and cleared by RemoveFromCombo. While
        /// non-null, the tracker rules deny changing amount, deleting, copying, adding or removing
        /// one, and hide the price border.
        /// </summary>
        public static readonly DependencyProperty ComboProperty =
            DependencyPropertyHelper<OrderItemProductModel>.Register(o => o.Combo);

        /// <summary>
        /// Initially true when the dish itself has allergen groups; Update can set it from the
        /// modifiers when the dish has none.
        /// </summary>
        public static readonly DependencyProperty HasAllergenGroupsProperty =
            DependencyPropertyHelper<OrderItemProductModel>.Register(o => o.HasAllergenGroups);

        /// <summary>
        /// Computed by CalcProductNameWithSize and recomputed when ProductSize or LocalizedName
        /// changes.
        /// </summary>
        private static readonly DependencyPropertyKey ProductNameWithSizePropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(
                o => o.ProductNameWithSize);

        public static readonly DependencyProperty ProductNameWithSizeProperty =
            ProductNameWithSizePropertyKey.DependencyProperty;

        /// <summary>
        /// Set in Update: true when the dish can carry a mark and the builder has not skipped mark
        /// scanning.
        /// </summary>
        private static readonly DependencyPropertyKey IsCommodityMarkRequiredPropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(o => o.IsCommodityMarkRequired,
                false);
        public static readonly DependencyProperty IsCommodityMarkRequiredProperty =
            IsCommodityMarkRequiredPropertyKey.DependencyProperty;


        /// <summary>
        /// Initial value is computed in the constructor, because the tracker has not started yet;
        /// afterwards the tracker recomputes it whenever CommodityMark changes.
        /// </summary>
        private static readonly DependencyPropertyKey IsShowCommodityMarkIconWithAmountPropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(o => o.IsShowCommodityMarkIconWithAmount,
                false);
        public static readonly DependencyProperty IsShowCommodityMarkIconWithAmountProperty =
            IsShowCommodityMarkIconWithAmountPropertyKey.DependencyProperty;


        /// <summary>
        /// True only when a mark is required, multi-quantity marks are active, the dish is not sold
        /// by balance and the mark is not packaged. In addition, the amount must exceed 1, or some
        /// but not all units must be scanned. Example: amount 3 with 0 scanned gives true; amount 1
        /// with 0 scanned gives false.
        /// </summary>
        private static readonly DependencyPropertyKey ShowCodesCounterPropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(o => o.ShowCodesCounter);
        public static readonly DependencyProperty ShowCodesCounterProperty =
            ShowCodesCounterPropertyKey.DependencyProperty;


        /// <summary>
        /// Sum of the code counts of every non-null per-unit entry in the builder's Codes; 0 when
        /// Codes is null. Example: entries of 1, null and 2 codes give 3. It is re-evaluated when
        /// Amount or CommodityMark changes.
        /// </summary>
        private static readonly DependencyPropertyKey ScannedCodesCountPropertyKey =
            DependencyPropertyHelper<OrderItemProductModel>.RegisterReadOnly(o => o.ScannedCodesCount);
        public static readonly DependencyProperty ScannedCodesCountProperty =
            ScannedCodesCountPropertyKey.DependencyProperty;


        /// <summary>
        /// Raised by OnAmountChanged before the base handling runs; DisposeCore drops all handlers.
        /// </summary>
        public event EventHandler AmountChanged;

        /// <summary>
        /// Null until the first Update calls FillAvailableModifiersIfRequired; an empty array once
        /// the item is no longer Added; otherwise simple and group available modifiers ordered by
        /// rank.
        /// </summary>
        public IReadOnlyList<IAvailableModifierModelBase> AvailableModifiers { get; private set; }

        public IReadOnlyObservableCollection<IOrderItemModifierModel> Modifiers { get { return modifiers.ReadOnlyView; } }

        /// <summary>
        /// Built once for the type by the static constructor and shared by all instances; each
        /// instance starts it in its constructor.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemProductModel> Tracker;

        /// <summary>
        /// Each AddDependency names a read-only key, an evaluator and the object paths whose
        /// changes re-run it. OverrideDependency replaces an inherited rule, and its lambda
        /// receives the inherited evaluator as baseEvaluator to combine with. ChildrenPrice sums
        /// Price over non-deleted modifiers: modifiers priced 10 and 5, with the 5 deleted, give
        /// 10.
        /// </summary>
        static OrderItemProductModel()
        {
            // Combined paths reach into every item of the modifiers set, so a Deleted, Price or
            // Amount change on any modifier re-runs the rules that use them.
            var modifiersPath = ObjectPath.Create<OrderItemProductModel>(m => m.modifiers);
            // Rules built on this path react to the order's course view mode and guest list. The
            // price border shows for delivery, kitchen printer or fast food, or when the item is
            // in course 1 outside course view, has one guest in course view, or is past
            // PrintedNotCooking. It never shows while cooking, completed or packed, in a combo, or
            // deleted. The course button needs course not 1, no course view and a state before
            // CookingStarted. The guest button needs course view with more than one guest.
            var orderPath = ObjectPath.CreatePath(OrderItemModel.OrderProperty);

            // Amount may change only for a non-archived item with no mark modifiers and no combo,
            // and after printing only if cooked amounts may change. Deleting needs a non-archived
            // item outside a combo. Adding one also requires an unprinted item not sold by
            // balance, and a result of at most 999.999: amount 998 allows it, 999.5 does not.
            // Removing one needs amount above 1, the Added state, no balance selling and no combo.
            Tracker = OrderItemModel.GetWrapperFor<OrderItemProductModel>()
                .AddDependency(ChildrenPricePropertyKey,
                               o => o.modifiers.Where(m => !m.Deleted).Sum(m => m.Price),
                               modifiersPath.Combine(OrderItemModel.DeletedProperty), modifiersPath.Combine(OrderItemModifierModelBase.PriceProperty))
                .OverrideDependency(CanChangeAmountPropertyKey, (m, baseEvaluator) =>
                    m.State != OrderProductState.Archived
                    && (!m.Dish.CanSetMarkPerUnit() || m.Dish.UseBalanceForSell)
                    && (!m.Dish.CanSetMark() || !m.Dish.Containers.Any())
                    && !m.HasMarkModifiers()
                    && (!m.IsPrinted || m.ProductOrderItem.CanChangeCookedDishAmount)
                    && baseEvaluator()
                    && m.Combo == null,
                ObjectPath.CreatePath(StateProperty),
                ObjectPath.CreatePath(ComboProperty),
                ObjectPath.CreatePath(OrderItemModel.SelectedProperty),
                modifiersPath.Combine(AmountProperty))
                .OverrideDependency(CanDeletePropertyKey,
                    (m, baseEvaluator) =>
                        m.State != OrderProductState.Archived &&
                        baseEvaluator() &&
                        m.Combo == null,
                    ObjectPath.CreatePath(StateProperty), ObjectPath.CreatePath(OrderItemProductModel.ComboProperty))
                .OverrideDependency(CanAddOnePropertyKey,
                    (m, baseEvaluator) =>
                        baseEvaluator() &&
                        m.Amount + 1m <= 999.999m &&
                        (m.State != OrderProductState.Archived) &&
                        (!m.IsPrinted) &&
                        (!m.Dish.UseBalanceForSell) &&
                        !m.HasMarkModifiers(),
                        ObjectPath.CreatePath(StateProperty),
                        ObjectPath.CreatePath(AmountProperty),
                        ObjectPath.CreatePath(OrderItemModel.SelectedProperty),
                        ObjectPath.CreatePath(OrderItemProductModel.ComboProperty),
                        modifiersPath.Combine(AmountProperty))
                .OverrideDependency(CanCopyOnePropertyKey,
                    (m, baseEvaluator) => baseEvaluator() && m.Combo == null,
                    ObjectPath.CreatePath(StateProperty), ObjectPath.CreatePath(OrderItemModel.SelectedProperty),
                    ObjectPath.CreatePath(OrderItemProductModel.ComboProperty))
                .OverrideDependency(CanRemoveOnePropertyKey,
                    (m, baseEvaluator) =>
                        baseEvaluator() &&
                        m.Amount > 1m &&
                        m.State == OrderProductState.Added && !m.Dish.UseBalanceForSell && m.Combo == null,
                        ObjectPath.CreatePath(StateProperty),
                        ObjectPath.CreatePath(AmountProperty),
                        ObjectPath.CreatePath(ComboProperty))
                .AddDependency(ShowPriceBorderPropertyKey,
                    (m =>
                        (m.Order.IsDeliveryOrder ||
                        Services.Config.Routine == CashServerRoutine.KitchenPrinter ||
                        m.Order.IsFastFoodOrder ||
                        ((m.Course == 1 && !m.Order.IsCourseViewMode) ||
                        (m.Order.Guests.Count == 1 && m.Order.IsCourseViewMode) ||
                        (m.State > OrderProductState.PrintedNotCooking)) &&
                        (m.State != OrderProductState.CookingStarted) &&
                        (m.State != OrderProductState.CookingCompleted) &&
                        (m.State != OrderProductState.Packed)) &&
                        (m.Combo == null) &&
                        (!m.Deleted)),
                        ObjectPath.CreatePath(StateProperty),
                        ObjectPath.CreatePath(OrderItemProductModel.CourseProperty),
                        ObjectPath.CreatePath(OrderItemProductModel.ComboProperty),
                        ObjectPath.CreatePath(OrderItemModel.DeletedProperty),
                        orderPath.Combine(OrderModel.IsCourseViewModeProperty),
                        orderPath.Combine<IOrderModel>(order => order.Guests))
                .AddDependency(ShowCourseButtonPropertyKey,
                    (m => (!m.Deleted) &&
                        (m.Course != 1 && !m.Order.IsCourseViewMode) &&
                        (m.State < OrderProductState.CookingStarted)),
                        ObjectPath.CreatePath(OrderItemModel.DeletedProperty),
                        ObjectPath.CreatePath(StateProperty),
                        ObjectPath.CreatePath(OrderItemProductModel.CourseProperty),
                        orderPath.Combine(OrderModel.IsCourseViewModeProperty))
                .AddDependency(ShowGuestButtonPropertyKey,
                    (m => (!m.Deleted) &&
                        (m.Order.IsCourseViewMode && m.Order.Guests.Count > 1) &&
                        (m.State < OrderProductState.CookingStarted)),
                        ObjectPath.CreatePath(OrderItemModel.DeletedProperty),
                        ObjectPath.CreatePath(StateProperty),
                        orderPath.Combine(OrderModel.IsCourseViewModeProperty),
                        orderPath.Combine<IOrderModel>(order => order.Guests))
                .AddDependency(ShowCookingTimerBorderPropertyKey,
                    (m =>
                        !m.Order.IsDeliveryOrder &&
                        Services.Config.Routine != CashServerRoutine.KitchenPrinter &&
                        !m.Order.IsFastFoodOrder &&
                        (m.State == OrderProductState.CookingStarted ||
                        m.State == OrderProductState.CookingCompleted ||
                        m.State == OrderProductState.Packed) &&
                        !m.Deleted),
                        ObjectPath.CreatePath(StateProperty),
                        ObjectPath.CreatePath(OrderItemModel.DeletedProperty))
                .AddDependency(ShowPackedButtonPropertyKey,
                    (m => m.Order.IsDeliveryOrder &&
                        Services.Config.PackedStatusOnCookingEnabled &&
                        Services.Config.Routine != CashServerRoutine.KitchenPrinter &&
                        !m.Order.IsFastFoodOrder &&
                        m.State == OrderProductState.CookingCompleted &&
                        !m.Deleted),
                        ObjectPath.CreatePath(StateProperty),
                        ObjectPath.CreatePath(OrderItemModel.DeletedProperty))
                .AddDependency(ShowUnPackedButtonPropertyKey,
                    (m => m.Order.IsDeliveryOrder &&
                        Services.Config.PackedStatusOnCookingEnabled &&
                        Services.Config.Routine != CashServerRoutine.KitchenPrinter &&
                        !m.Order.IsFastFoodOrder &&
                        m.State == OrderProductState.Packed &&
                        !m.Deleted),
                        ObjectPath.CreatePath(StateProperty),
                        ObjectPath.CreatePath(OrderItemModel.DeletedProperty))
                .AddDependency(IsShowCommodityMarkIconWithAmountPropertyKey,
                    (m =>
                    {
                        // Read once so that the null check and the FractionalAmount test see the
                        // same value.
                        ICommodityMarkInfo commodityMarkInfo = m.CommodityMark;
                        // A mark with a fractional amount always shows the icon with the amount.
                        if (commodityMarkInfo?.FractionalAmount != null)
                            return true;

                        // The regional feature alone is enough to show the icon, whatever the
                        // mark.
                        if (ServiceFactory.Instance.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION))
                            return true;

                        // Otherwise the icon depends on multi-quantity marks and balance selling,
                        // the same formula the constructor uses for the initial value.
                        return ServiceFactory.Instance.License.IsMultiQtyMarksActive && !m.Dish.UseBalanceForSell;
                    }),
                    ObjectPath.CreatePath(OrderItemWithChildrenModelBase.CommodityMarkProperty))
                .AddDependency(ShowUnserveBorderPropertyKey,
                    m => !m.Order.IsDeliveryOrder &&
                         m.State == OrderProductState.Served &&
                         !m.Deleted &&
                         !(ModelFactory.GroupSettings.IsKitchenDisplayModeEnabled && m.ProductOrderItem.CookingPlace.IsKitchen && !m.ProductOrderItem.CookingPlace.CookingScenario.CompletedSettings.IsActive),
                         ObjectPath.CreatePath(StateProperty),
                         ObjectPath.CreatePath(OrderItemModel.DeletedProperty))
                .AddDependency(MixPropertyKey,
                    m => (IOrderItemMixModel)m.mixSingleValueCollection.SingleOrDefault(),
                    ObjectPath.Create<OrderItemProductModel>(m => m.mixSingleValueCollection))
                .AddDependency(ProductNameWithSizePropertyKey, o => o.CalcProductNameWithSize(),
                        ObjectPath.CreatePath(OrderItemProductModel.ProductSizeProperty),
                        ObjectPath.CreatePath(OrderItemModel.LocalizedNameProperty))
                .AddDependency(ScannedCodesCountPropertyKey,
                    m => m.ProductOrderItem.Codes?.Where(codesPerUnit => codesPerUnit != null).Sum(codesPerUnit => codesPerUnit.Count) ?? 0,
                    ObjectPath.CreatePath(OrderItemWithChildrenModelBase.AmountProperty),
                    ObjectPath.CreatePath(OrderItemWithChildrenModelBase.CommodityMarkProperty))
                .AddDependency(ShowCodesCounterPropertyKey,
                    m => m.IsCommodityMarkRequired && Services.License.IsMultiQtyMarksActive && !m.Dish.UseBalanceForSell && !m.IsPackagedMark && (m.Amount > 1m || (m.ScannedCodesCount > 0 && m.ScannedCodesCount < (int)m.Amount)),
                    ObjectPath.CreatePath(IsCommodityMarkRequiredProperty),
                    ObjectPath.CreatePath(OrderItemWithChildrenModelBase.AmountProperty),
                    ObjectPath.CreatePath(ScannedCodesCountProperty));
        }

        /// <summary>
        /// The builder this model mirrors. Update replaces it, and BaseOrderItem and CookingItem
        /// return this same object.
        /// </summary>
        public IProductOrderItemBuilder ProductOrderItem { get; private set; }

        public override IRootOrderItemBuilder BaseOrderItem { get { return ProductOrderItem; } }

        public ICookingOrderItemBuilder CookingItem {
            get { return ProductOrderItem; }
        }

        /// <summary>
        /// Read by UnServe to decide whether unserving returns the item to completed or to started
        /// cooking.
        /// </summary>
        public TimeSpan? CookingRequiredTime {
            get { return ProductOrderItem.CookingRequiredTime; }
        }

        public IReadOnlyCollection<IContainer> Containers {
            get { return ProductOrderItem.FixedContainers; }
        }

        /// <summary>
        /// Not tracked: it is evaluated on every read, so a change in barcode or license is not
        /// announced to bindings.
        /// </summary>
        public bool ShowBarcodeInfo
        {
            get { return ProductOrderItem.Barcode != null && Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.UZ_CASH_REGISTER_REQUIREMENTS); }
        }

        /// <summary>
        /// Service dishes cannot be written off; every other dish can.
        /// </summary>
        public override bool IsWriteOffAvailable {
            get { return !ProductOrderItem.Dish.IsService; }
        }

        /// <summary>
        /// The builder stores the selection as an index into FixedContainers, with -1 meaning no
        /// container.
        /// </summary>
        public IContainer CurrentContainer {
            get
            {
                return ProductOrderItem.SelectedContainerIndex != -1
                           ? ProductOrderItem.FixedContainers[ProductOrderItem.SelectedContainerIndex]
                           : null;
            }
            set {
                // Null clears the selection instead of throwing.
                if (value == null) {
                    ProductOrderItem.SelectedContainerIndex = -1;
                } else {
                    // Only a container from this item's own fixed list can be selected.
                    if (!ProductOrderItem.FixedContainers.Contains(value))
                        throw new ArgumentOutOfRangeException("value", value, "value not exists in fixedContainers collection");

                    // IndexOf stores the position of the first equal entry.
                    ProductOrderItem.SelectedContainerIndex = ProductOrderItem.FixedContainers.IndexOf(value);
                }
            }
        }

        /// <summary>
        /// Always false here, so UnServe always recalculates the cooking state.
        /// </summary>
        public override bool IsTimePayService { get { return false; } }

        public override IReadOnlyList<IOrderItemModel> Children { get { return this.children; } }

        /// <summary>
        /// Exposes the flattened leaf modifiers, because only leaves carry a dish.
        /// </summary>
        public override IEnumerable<IOrderItemChildWithDishModelBase> LinearChildrenWithDish { get { return LinearModifiers; } }

        /// <summary>
        /// Lazily yields each simple modifier itself and each child of a group modifier in its
        /// place; a group with no children yields nothing. Callers that change the set while using
        /// the result first copy it with ToList or ToDictionary.
        /// </summary>
        private IEnumerable<IOrderItemLeafModifierModel> LinearModifiers
        {
            get
            {
                foreach (var modifier in modifiers)
                {
                    var groupModifier = modifier as IOrderItemGroupModifierModel;
                    // Any item that is not a group is cast to a simple modifier; a value of
                    // another type would raise InvalidCastException.
                    if (groupModifier == null)
                        yield return (IOrderItemSimpleModifierModel)modifier;
                    else
                        foreach (var modifierChild in groupModifier.Modifiers)
                            yield return modifierChild;
                }
            }
        }

        /// <summary>
        /// Cast from the untyped single-value collection; null when there is no comment.
        /// </summary>
        public IOrderItemCommentModelBase Comment { get { return (IOrderItemProductCommentModel)commentSingleValueCollection.SingleOrDefault(); } }

        public int Course {
            get { return (int)GetValue(CourseProperty); }
            set { SetValue(CourseProperty, value); }
        }

        public DateTime? CookingServeTime { get { return (DateTime?)GetValue(CookingServeTimeProperty); } private set { SetValue(CookingServeTimePropertyKey, value); } }

        public IOrderItemMixModel Mix { get { return (IOrderItemMixModel)GetValue(MixProperty); } }

        public IProductSize ProductSize { get { return (IProductSize)GetValue(ProductSizeProperty); } private set { SetValue(ProductSizePropertyKey, value); } }

        public IOrderItemComboModel Combo { get { return (IOrderItemComboModel)GetValue(ComboProperty); } set { SetValue(ComboProperty, value); } }

        public bool HasAllergenGroups { get { return (bool)GetValue(HasAllergenGroupsProperty); } set { SetValue(HasAllergenGroupsProperty, value); } }

        public string ProductNameWithSize { get { return (string)GetValue(ProductNameWithSizeProperty); } }

        public bool IsCommodityMarkRequired { get { return (bool)GetValue(IsCommodityMarkRequiredProperty); } private set { SetValue(IsCommodityMarkRequiredPropertyKey, value); } }

        public bool IsShowCommodityMarkIconWithAmount { get { return (bool)GetValue(IsShowCommodityMarkIconWithAmountProperty); } private set { SetValue(IsShowCommodityMarkIconWithAmountPropertyKey, value); } }


        public bool ShowCodesCounter { get { return (bool)GetValue(ShowCodesCounterProperty); } private set { SetValue(ShowCodesCounterPropertyKey, value); } }

        public int ScannedCodesCount { get { return (int)GetValue(ScannedCodesCountProperty); } }

        #endregion

        #region Конструкторы, Dispose и прочее
        /// <summary>
        /// The same object as Dish, exposed for the IHasProduct interface.
        /// </summary>
        public IProduct Product { get { return this.Dish; } }

        /// <summary>
        /// Sets up the model from a builder. AvailableModifiers stays null until the first Update.
        /// </summary>
        public OrderItemProductModel(Guid id, IProductOrderItemBuilder orderItem, IOrderModel order)

            : base(id, orderItem, order)
        {
            // Assigned first, because BaseOrderItem returns this property and is read on the next
            // line.
            ProductOrderItem = orderItem;

            this.LocalizedName = BaseOrderItem.GetLocalizedName();

            var commodityMarkInfo = orderItem.CommodityMark;
            // Computed directly here, since the tracker that normally maintains this flag is not
            // running yet.
            IsShowCommodityMarkIconWithAmount = (commodityMarkInfo != null && commodityMarkInfo.FractionalAmount != null) || 
                ServiceFactory.Instance.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION) ||
                (ServiceFactory.Instance.License.IsMultiQtyMarksActive && !orderItem.Dish.UseBalanceForSell);

            // Each collection is created before the children composite that wraps it and before
            // the tracker that reads it.
            this.commentSingleValueCollection = this.AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemModel>());
            this.mixSingleValueCollection = this.AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemModel>());
            this.modifiers = this.AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemModifierModel>());

            // The sorted composite is itself registered as a disposable of this model.
            this.children = AddDisposable(ReadOnlySortingObservableCollection<IOrderItemModel>.Create(
                new CompositeCollectionEx<IOrderItemModel>(
                    commentSingleValueCollection,
                    ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemModifierModel>.Create(this.modifiers),
                    mixSingleValueCollection),
                new ProductChildrenComparer()));

            // Only the dish's own groups are considered here; modifiers are taken into account
            // later by Update.
            HasAllergenGroups = ServiceFactory.Instance.AllergenGroup.HasAllergenGroups(this.Dish.Id);

            // Started only after every collection that a rule reads exists.
            StartTracking(Tracker);

            InitFinished();
        }

        /// <summary>
        /// Base disposal runs first, and the event handlers are released afterwards.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();
            AmountChanged = null;
        }

        /// <summary>
        /// Does nothing for a disposed model or an order without items. Otherwise it uses the
        /// prices supplied or the order's current prices, so the product and all its modifiers are
        /// priced from one set.
        /// </summary>
        public override void UpdateSalePrice(IOrderPrices orderPrices = null)
        {
            if (IsDisposed)
                return;

            if (this.Order.Builder.Items.Count == 0)
                return;

            var prices = orderPrices ?? this.Order.OrderPrices;

            base.UpdateSalePrice(prices);
            modifiers.ForEach(m => m.UpdateSalePrice(prices));
        }

        public override void UpdatePredefinedPriceIfNeed()
        {
            base.UpdatePredefinedPriceIfNeed();

            modifiers.ForEach(m => m.UpdatePredefinedPriceIfNeed());
        }

        /// <summary>
        /// Prices this item alone, ignoring predefined prices, and adds the same kind of price for
        /// each non-deleted modifier. Example: a product costing 100 with modifiers at 20 and 5,
        /// the 5 deleted, returns 120.
        /// </summary>
        public override decimal GetSalePriceIgnoringPredefinedPrice()
        {
            var prices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(this.BaseOrderItem.AsSequence<IRootOrderItem>(), this.Order.Builder);
            return prices[this.BaseOrderEntry].Cost + this.Modifiers.Where(m => !m.Deleted)
                .Sum(mod => mod.GetSalePriceIgnoringPredefinedPrice());
        }

        /// <summary>
        /// The service changes the builder first; the local Amount and the AmountChanged event
        /// follow.
        /// </summary>
        public override void ChangeAmount(decimal amount)
        {
            Services.Orders.ChangeCookingItemAmount(this.ProductOrderItem, amount);
            Amount = amount;
            this.OnAmountChanged();
        }

        /// <summary>
        /// Passes the new order on to every modifier and to the comment and mix, if any, so
        /// children always point at the same order as their product.
        /// </summary>
        protected override void OrderChanged(IOrderModel previousOrder, IOrderModel currentOrder)
        {
            base.OrderChanged(previousOrder, currentOrder);

            foreach (var modifier in this.modifiers)
                modifier.Order = this.Order;

            var comment = this.Comment;
            if (comment != null)
                comment.Order = this.Order;

            var mix = this.Mix;
            if (mix != null)
                mix.Order = this.Order;
        }

        /// <summary>
        /// Removes the modifier from the top-level set only, then disposes it after it has left the
        /// collection.
        /// </summary>
        public void RemoveModifierOnAmountChange(IOrderItemModifierModel modifier) {
            this.modifiers.Remove(modifier);
            modifier.Dispose();
        }

        #endregion

        #region Сервис

        /// <summary>
        /// Syncs everything from a builder with the same Id, inside one BeginUpdate batch. Throws
        /// ArgumentNullException for null and ArgumentException for a different Id. The order of
        /// the steps below matters, because later steps read what earlier ones set.
        /// </summary>
        public void Update(IProductOrderItemBuilder orderItem, OrderStatus baseOrderStatus, IOrderPrices orderPrices = null)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            if (orderItem.Id != Id)
                throw new ArgumentException("Wrong CashServer orderItem id");

            using (BeginUpdate())
            {
                ProductOrderItem = orderItem;

                // Runs before the state is recomputed, so it sees State as it stood before this
                // Update.
                FillAvailableModifiersIfRequired();

                // Copied once and used both to find removed modifiers and to add or update the
                // others.
                var choiceBindingEntries = ProductOrderItem.ChoiceBindingEntries.ToArray();

                // Pairs each leaf modifier with the entries of the same Id; leaves whose partner
                // is empty no longer exist in the builder and are removed.
                var removedModifiers = LinearModifiers
                    .LeftOuterJoin(choiceBindingEntries, m => m.Id, cbe => cbe.Id)
                    .Where(p => p.Second.IsEmpty)
                    .Select(p => p.First)
                    .ToList();

                // Each distinct parent group of the removed child modifiers opens a transaction
                // for the whole removal; CompositeDisposable closes all of them together when the
                // removal ends.
                if (removedModifiers.Count > 0)
                    using (new CompositeDisposable(removedModifiers.OfType<IOrderItemChildModifierModel>()
                        .Select(p => p.GroupModifier)
                        .Distinct()
                        .Select(g => g.InTransaction())))
                        removedModifiers.ForEach(RemoveModifier);

                Update();

                Discount = ProductOrderItem.FlyerDiscount;
                Course = ProductOrderItem.Course;
                CookingStartTime = ProductOrderItem.CookingStartTime;
                CookingFinishTime = ProductOrderItem.CookingFinishTime;
                CookingServeTime = ProductOrderItem.ServeTime;
                // Copied into a new CommodityMarkInfo from the order entry's barcode, container
                // and fractional amount; null when the entry has no mark.
                CommodityMark = BaseOrderEntry.CommodityMark != null
                    ? new CommodityMarkInfo(BaseOrderEntry.CommodityMark.Barcode, BaseOrderEntry.CommodityMark.Container, BaseOrderEntry.CommodityMark.FractionalAmount)
                    : null;

                IsCommodityMarkRequired =
                    !this.ProductOrderItem.IsCommodityMarkScanningSkipped &&
                    orderItem.Dish.CanSetMark();

                // An item in a combo binds to the order's combo model with the same Id. If none
                // exists, an error is logged and Combo becomes null.
                var combo = ProductOrderItem.TryGetCombo(Order.Builder);
                if(combo != null)
                {
                    var comboModel = Order.Combos.SingleOrDefault(c => c.Id == combo.Id);
                    if(comboModel == null)
                    {
                        Log.Error($"OrderItemProductModel.Update: combo model not found for item {this.Id} " +
                            $"(combo {combo.Id}) in order {this.Order.Id}. " +
                            "Order may have consistent combo/guest/orderRank state.");
                    }
                    Combo = comboModel;
                }
                else
                {
                    Combo = null;
                }

                // Runs after the cooking times are assigned, because the state is derived from
                // them.
                SetOrderItemTableServiceState(baseOrderStatus);

                // Runs after the state is set, because AddModifier chooses between available-model
                // and fixed-binding construction by State.
                UpdateModifiers(choiceBindingEntries, orderPrices);

                UpdateComment();
                UpdateMix();

                UpdateProductSize();

                // Prices are updated after modifiers are reconciled, so newly added modifiers are
                // priced too.
                UpdateSalePrice(orderPrices);

                this.LocalizedName = BaseOrderItem.GetLocalizedName();

                // When the dish itself has no allergen groups, the flag follows the modifiers;
                // otherwise the value set in the constructor stays.
                if (!ServiceFactory.Instance.AllergenGroup.HasAllergenGroups(this.Dish.Id))
                    HasAllergenGroups = Modifiers.Any(m => m.HasAllergenGroups);
            }
        }

        /// <summary>
        /// Keeps an existing finish time; only a missing one is stamped with the current time and
        /// written to the builder as well.
        /// </summary>
        private void SetCookingCompleted()
        {
            if (CookingFinishTime == null)
            {
                CookingFinishTime = DateTime.Now;
                ProductOrderItem.CookingFinishTime = CookingFinishTime.Value;
            }
            State = OrderProductState.CookingCompleted;
        }

        /// <summary>
        /// Clears the finish time in both model and builder, then moves the item back to started
        /// cooking.
        /// </summary>
        private void SetCookingNotCompleted()
        {
            if (CookingFinishTime != null)
            {
                CookingFinishTime = null;
                ProductOrderItem.CookingFinishTime = null;
            }
            State = OrderProductState.CookingStarted;
        }

        /// <summary>
        /// Stamps the packed time through the service. The Packed button is tracked to show only
        /// for delivery orders with packing on cooking enabled, outside kitchen printer mode and
        /// fast food, for completed, non-deleted items.
        /// </summary>
        public void Packed()
        {
            Services.Orders.SetPackedTime(ProductOrderItem, DateTime.Now);
            State = OrderProductState.Packed;
        }

        /// <summary>
        /// Clears the packed time and returns to CookingCompleted; the Unpacked button shows under
        /// the same conditions, but only for Packed items.
        /// </summary>
        public void UnPacked()
        {
            Services.Orders.SetPackedTime(ProductOrderItem, null);
            State = OrderProductState.CookingCompleted;
        }

        /// <summary>
        /// Times are read back from the builder after the service sets them, so model and builder
        /// agree.
        /// </summary>
        public void Serve()
        {
            Services.Orders.SetServeTime(ProductOrderItem, DateTime.Now, true);
            CookingFinishTime = ProductOrderItem.CookingFinishTime;
            CookingServeTime = ProductOrderItem.ServeTime;
            State = OrderProductState.Served;
        }

        /// <summary>
        /// Items whose cooking has run longer than the required time return to completed, others to
        /// started cooking. Example: started 20 minutes ago with 15 required gives completed; 10
        /// minutes gives started. A missing start or required time also gives started. The unserve
        /// border shows only for served, non-deleted, non-delivery items, and not for kitchen
        /// places that use the kitchen display without an active completed step.
        /// </summary>
        public void UnServe()
        {
            if (!IsTimePayService)
            {
                var now = DateTime.Now;
                var cookingTime = CookingStartTime == null ? null : (TimeSpan?)(now - CookingStartTime.Value);
                var cookingRequiredTime = CookingRequiredTime;
                if (cookingTime != null && cookingRequiredTime != null && cookingTime.Value > cookingRequiredTime.Value)
                    SetCookingCompleted();
                else
                    SetCookingNotCompleted();
            }
            // The serve time is cleared after the state has been recomputed.
            Services.Orders.SetServeTime(ProductOrderItem, null, true);
        }

        /// <summary>
        /// Matches the comment model to the builder: it removes, creates or updates the model; when
        /// both are null nothing happens.
        /// </summary>
        private void UpdateComment()
        {
            var productOrderItemComment = ProductOrderItem.Comment;
            var comment = this.Comment;

            if (productOrderItemComment == null && comment != null)
                RemoveCommentModel();
            else if (productOrderItemComment != null && comment == null)
                CreateAndAddCommentModel(productOrderItemComment);
            else if (productOrderItemComment != null && comment != null)
                comment.Update(productOrderItemComment);
        }

        /// <summary>
        /// Creates, updates or removes the mix model to match the builder's HasMix flag, passing
        /// MixDeleted to an existing model.
        /// </summary>
        private void UpdateMix()
        {
            var mix = Mix;

            if (ProductOrderItem.HasMix) {
                if (mix == null)
                    CreateAndAddMixModel();
                else
                    mix.Update(ProductOrderItem.MixDeleted);
            } else {
                if (mix != null)
                    RemoveMixModel();
            }
        }

        public void UpdateProductSize()
        {
            ProductSize = ProductOrderItem.ProductSize;
        }

        /// <summary>
        /// Only the model's Combo is cleared; the builder is not touched.
        /// </summary>
        public void RemoveFromCombo()
        {
            Combo = null;
        }

        /// <summary>
        /// Builds the offered modifiers once; later calls return at once. A non-Added item gets an
        /// empty array. Simple and group modifiers are paired with their ranks, merged, and ordered
        /// by rank, and only the models are kept.
        /// </summary>
        private void FillAvailableModifiersIfRequired()
        {
            if (AvailableModifiers != null)
                return;

            if (State != OrderProductState.Added)
            {
                AvailableModifiers = new IAvailableModifierModelBase[0];
                return;
            }

            availableSimpleModifiers = this.AddCollectionWithDisposableItems(
                ProductOrderItem.FixedSimpleModifiers
                    .Select(simpleModifier => new AvailableSimpleModifierModel(this, simpleModifier))
                    .ToList<IAvailableSimpleModifierModel>());

            // A lazy query; its group models are created when the merge below is enumerated.
            var availableGroupModifiers = ProductOrderItem.FixedGroupModifiers
                .Select(groupModifier => new AHolder<IAvailableModifierModelBase, int>(
                                new AvailableGroupModifierModel(this, groupModifier),
                                groupModifier.Rank));

            // Hides stop-listed simple modifiers when the user may not sell stop-list items and
            // the group settings hide out-of-stock items. Group modifiers are not filtered here.
            if (!ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_SELL_STOP_LIST)
                && Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontGroupSettings>().HideOutOfStockItemsFromPos) {
                availableSimpleModifiers = availableSimpleModifiers.Where(modifier =>
                    !ServiceFactory.Instance.StopList.IsInStopList(modifier.Product.BaseProduct)).ToList();
            }

            // OrderBy is stable, so when ranks tie, simple modifiers stay ahead of group
            // modifiers.
            AvailableModifiers = availableSimpleModifiers.Select(simpleModifier =>
                new AHolder<IAvailableModifierModelBase, int>(simpleModifier,
                    simpleModifier.ChoiceBinding.Rank))
                .Concat(availableGroupModifiers)
                .OrderBy(modifier => modifier.Rank)
                .Select(modifier => modifier.Model)
                .ToList();
        }

        /// <summary>
        /// Updates leaves whose Id already exists and adds the rest. ToDictionary throws if two
        /// leaves share an Id.
        /// </summary>
        private void UpdateModifiers(ICollection<IChoiceBindingEntryBuilder> choiceBindingEntries, IOrderPrices orderPrices) {
            var existingModifiers = LinearModifiers.ToDictionary(m => m.Id);

            foreach (var choiceBindingEntry in choiceBindingEntries) {
                IOrderItemLeafModifierModel existingModifier;
                if (existingModifiers.TryGetValue(choiceBindingEntry.Id, out existingModifier)) {
                    existingModifier.Update(choiceBindingEntry, orderPrices);
                } else {
                    AddModifier(choiceBindingEntry, orderPrices);
                }
            }

            // Groups with a child that has a positive default amount and is hidden at that default
            // need a group model even without any entries. ToDictionary throws if two such
            // bindings share a product group.
            var groupChoiceBindingsByProductGroup = ProductOrderItem.FixedGroupModifiers
                .Where(cb => cb.ChildBindings.Any(ccb => ccb.DefaultAmount > 0 && ccb.HideIfDefaultAmount))
                .ToDictionary(cb => cb.ProductGroup);

            // Groups already present are dropped from the dictionary, so only missing groups are
            // added next.
            this.modifiers.OfType<IOrderItemGroupModifierModel>()
                .ForEach(groupModifier => groupChoiceBindingsByProductGroup.Remove(groupModifier.ModifierProductGroup));

            groupChoiceBindingsByProductGroup.Values.ForEach(AddGroupModifier);
        }

        /// <summary>
        /// For an Added item, modifiers link to their available models. Single throws unless
        /// exactly one available model matches. Otherwise they are built from the builder's fixed
        /// bindings. A child modifier reuses its group model with the same Id or creates one, and a
        /// new group is added to the set after receiving the child.
        /// </summary>
        private void AddModifier(IChoiceBindingEntryBuilder choiceBindingEntry, IOrderPrices orderPrices)
        {
            if (this.State == OrderProductState.Added) {
                if (choiceBindingEntry.ParentGroupModifer == null) {   // simple modifier
                    var availableSimpleModifier = AvailableModifiers.OfType<IAvailableSimpleModifierModel>()
                        .Single(am => am.ChoiceBinding.Product == choiceBindingEntry.SimpleChoiceBinding.Product);

                    this.modifiers.Add(new OrderItemSimpleModifierModel(
                        choiceBindingEntry.Id, this, this.Order, choiceBindingEntry, availableSimpleModifier, orderPrices));
                } else {
                    var availableGroupModifier = AvailableModifiers.OfType<IAvailableGroupModifierModel>()
                        .Single(am => am.ProductTreeNode.Id == choiceBindingEntry.ParentGroupModifer.Id);
                    var groupModifier = modifiers.OfType<IOrderItemGroupModifierModel>()
                        .FirstOrDefault(m => m.Id == choiceBindingEntry.ParentGroupModifer.Id) ?? new OrderItemGroupModifierModel(
                        choiceBindingEntry.ParentGroupModifer.Id, this, this.Order, availableGroupModifier);

                    var availableChildModifier = availableGroupModifier.AvailableModifiers
                        .Single(am => am.ChoiceBinding.Product == choiceBindingEntry.ChildChoiceBinding.Product);

                    groupModifier.AddModifier(
                        new OrderItemChildModifierModel(choiceBindingEntry.Id, this, Order,
                            groupModifier, choiceBindingEntry, availableChildModifier, orderPrices),
                        orderPrices);

                    // The group is added only if it was newly created above.
                    if (!modifiers.Contains(groupModifier))
                        this.modifiers.Add(groupModifier);
                }
            }
            else
            {
                if (choiceBindingEntry.ParentGroupModifer == null) { // simple modifier
                    this.modifiers.Add(new OrderItemSimpleModifierModel(
                        choiceBindingEntry.Id, this, this.Order, choiceBindingEntry, orderPrices));
                }
                else {
                    // Without available models, a new group is built from the fixed group binding
                    // whose product group is the entry's parent.
                    var groupModifier = modifiers.OfType<IOrderItemGroupModifierModel>()
                        .FirstOrDefault(m => m.Id == choiceBindingEntry.ParentGroupModifer.Id) ?? new OrderItemGroupModifierModel(
                            choiceBindingEntry.ParentGroupModifer.Id, this, this.Order,
                            ProductOrderItem.FixedGroupModifiers
                                .Single(cb => cb.ProductGroup == choiceBindingEntry.ParentGroupModifer));

                    groupModifier.AddModifier(new OrderItemChildModifierModel(choiceBindingEntry.Id, this, Order,
                        groupModifier, choiceBindingEntry, orderPrices), orderPrices);

                    if (!modifiers.Contains(groupModifier))
                        this.modifiers.Add(groupModifier);
                }
            }
        }

        /// <summary>
        /// Adds an empty group model, linked to its available group while the item is Added,
        /// otherwise to the fixed binding.
        /// </summary>
        private void AddGroupModifier(IFixedGroupChoiceBinding choiceBinding)
        {
            if (this.State == OrderProductState.Added)
            {
                var availableGroupModifier = AvailableModifiers.OfType<IAvailableGroupModifierModel>()
                    .Single(am => am.ProductTreeNode.Id == choiceBinding.ProductGroup.Id);

                this.modifiers.Add(new OrderItemGroupModifierModel(
                    choiceBinding.ProductGroup.Id, this, this.Order, availableGroupModifier));
            }
            else
            {
                this.modifiers.Add(new OrderItemGroupModifierModel(
                    choiceBinding.ProductGroup.Id, this, this.Order, choiceBinding));
            }
        }

        /// <summary>
        /// Removes one leaf modifier and resets the matching available model to amount 0. A child
        /// is removed through its parent group, and a group left empty is then removed and
        /// disposed.
        /// </summary>
        private void RemoveModifier(IOrderItemLeafModifierModel modifier) {
            var groupPartModifier = modifier as IOrderItemChildModifierModel;
            if (groupPartModifier == null)
            {
                // Looked up before removal, while the modifier's binding is still at hand; only
                // Added items have available models.
                var availableSimpleModifier =
                    State == OrderProductState.Added
                        ? this.AvailableModifiers.OfType<IAvailableSimpleModifierModel>()
                            .Single(m => m.ChoiceBinding.Product == modifier.ChoiceBindingEntry.SimpleChoiceBinding.Product)
                        : null;
                

                this.modifiers.Remove(modifier);
                modifier.Dispose();

                if (availableSimpleModifier != null) {
                    availableSimpleModifier.Amount = 0;  
                }
            }
            else
            {
                var parent = groupPartModifier.GroupModifier;

                // Finds the parent's available group by product group, then the child's available
                // model by product inside it.
                var availableChildModifier =
                    State == OrderProductState.Added
                        ? this.AvailableModifiers.OfType<IAvailableGroupModifierModel>()
                            .Single(m => m.ChoiceBinding.ProductGroup == parent.ModifierProductGroup)
                            .AvailableModifiers.Single(m => m.ChoiceBinding.Product == groupPartModifier.ChoiceBinding.Product)
                        : null;
                parent.RemoveRealModifiersWithZeroAmount(groupPartModifier);
                if (availableChildModifier != null) {
                    availableChildModifier.Amount = 0;
                }
                // remove group modifier if it don't have any child modifiers
                if (parent.IsEmpty) {
                    this.modifiers.Remove(parent);
                    parent.Dispose();
                }
            }
        }

        /// <summary>
        /// Subscribers to AmountChanged hear the change before the base class handles it.
        /// </summary>
        protected override void OnAmountChanged()
        {
            if (AmountChanged != null)
                AmountChanged(this, EventArgs.Empty);
            base.OnAmountChanged();
        }

        /// <summary>
        /// A move back to Added is only allowed while the order is updating: PrintedNotCooking to
        /// Added outside an update throws InvalidOperationException. Leaving Added disposes the
        /// offered simple modifiers and leaves AvailableModifiers empty.
        /// </summary>
        protected override void OnStateChanged(DpChangedEventArgs<OrderProductState> e)
        {
            if (!Order.IsUpdating && e.OldValue != OrderProductState.Added && e.NewValue == OrderProductState.Added)
            {
                throw new InvalidOperationException(string.Format("Item '{0}' ({1}). Old status '{2}'; new status '{3}'",
                    this.Name,
                    this.Id,
                    e.OldValue,
                    e.NewValue));
            }
            if (e.OldValue == OrderProductState.Added
                && e.NewValue != OrderProductState.Added
                && AvailableModifiers != null) {
                this.availableSimpleModifiers.DisposeItemsAndClear();
                AvailableModifiers = new IAvailableModifierModelBase[0];
            }
        }

        /// <summary>
        /// Ignored during Update, which itself copies Course from the builder. Otherwise the new
        /// course is written to the builder, and the event carries the new and old courses only
        /// when they differ.
        /// </summary>
        private void OnCourseChanged(DpChangedEventArgs<int> args) {
            if (InUpdate)
                return;
            int baseId = ProductOrderItem.Course;
            int course = args.NewValue;
            ProductOrderItem.Course = course;
            if (baseId != course)
                ModelBase<OrderItemModel>.Services.FrontEvents.FireChangedItemCourse(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(ProductOrderItem), course, baseId);
        }

        /// <summary>
        /// Derives State from the builder. A plain item, or a service item with status New, goes by
        /// time stamps: a serve time means Served, or Archived in a closed order. A print time
        /// means Packed, CookingCompleted, CookingStarted or PrintedNotCooking, depending on the
        /// packed, start and finish times. No print time means Added.
        /// </summary>
        private void SetOrderItemTableServiceState(OrderStatus baseOrderStatus)
        {
            var serviceOrderItemBuilder = ProductOrderItem as IServiceOrderItemBuilder;
            if (serviceOrderItemBuilder == null || serviceOrderItemBuilder.Status == ServiceOrderItemState.New) {
                if (ProductOrderItem.ServeTime != null)
                {
                    State = baseOrderStatus == OrderStatus.CLOSED
                        ? OrderProductState.Archived
                        : OrderProductState.Served;
                }
                else if (ProductOrderItem.PrintTime != null)
                {
                    if (ProductOrderItem.PackedTime != null)
                    {
                        State = OrderProductState.Packed;
                    }
                    else if (CookingStartTime != null)
                    {
                        State = CookingFinishTime != null ? OrderProductState.CookingCompleted : OrderProductState.CookingStarted;
                    }
                    else
                    {
                        State = OrderProductState.PrintedNotCooking;
                    }
                }
                else
                {
                    State = OrderProductState.Added;
                }
            }
            else
            {
                // Service items in any other status map directly; an unknown status throws
                // InvalidOperationException.
                switch (serviceOrderItemBuilder.Status)
                {
                case ServiceOrderItemState.Processed:
                case ServiceOrderItemState.Cancelling:
                    State = OrderProductState.Archived;
                    break;
                case ServiceOrderItemState.Processing:
                    State = baseOrderStatus == OrderStatus.CLOSED
                        ? OrderProductState.Archived
                        : OrderProductState.Served;
                    break;
                case ServiceOrderItemState.NeedApprove:
                    State = OrderProductState.Archived;
                    break;
                default:
                    throw new InvalidOperationException("Unexpected OrderItemStatus value");
                }
            }

            // In a closed order, items still cooking or completed are archived. Example:
            // CookingStarted in a CLOSED order ends as Archived.
            if (baseOrderStatus == OrderStatus.CLOSED)
            {
                if (State == OrderProductState.CookingCompleted || State == OrderProductState.CookingStarted)
                {
                    State = OrderProductState.Archived;
                }
            }
        }

        /// <summary>
        /// Returns the existing simple modifier for an available one. A zero amount on the
        /// available model means no modifier exists, and only Added items have modifiers to look
        /// up.
        /// </summary>
        public IOrderItemSimpleModifierModel GetModifierFor(IAvailableSimpleModifierModel availableModifier)
        {
            if (availableModifier == null)
                throw new ArgumentNullException("availableModifier");

            if (availableModifier.Owner != this)
                throw new ArgumentException("Alien available modifier", "availableModifier");

            if (availableModifier.Amount == 0)
                throw new ArgumentException("Modifier for available modifier not exists", "availableModifier");

            if (State != OrderProductState.Added)
                throw new InvalidOperationException();

            return this.modifiers.OfType<IOrderItemSimpleModifierModel>().Single(m => m.ChoiceBinding.Product == availableModifier.ChoiceBinding.Product);
        }

        /// <summary>
        /// Creates a modifier without adding it; the caller adds it with AddModifier. A second
        /// modifier for the same product is allowed only when the product can carry a mark.
        /// </summary>
        public IOrderItemSimpleModifierModel CreateModifierFor(IAvailableSimpleModifierModel availableModifier)
        {
            if (availableModifier == null)
                throw new ArgumentNullException("availableModifier");

            if (availableModifier.Owner != this)
                throw new ArgumentException("Alien available modifier", "availableModifier");

            if ((availableModifier.Amount > 0) && !availableModifier.Product.BaseProduct.CanSetMark())
                throw new ArgumentException("Modifier for available modifier already exists", "availableModifier");

            if (State != OrderProductState.Added)
                throw new InvalidOperationException();

            return new OrderItemSimpleModifierModel(Guid.NewGuid(), this, this.Order, availableModifier);
        }

        /// <summary>
        /// A group modifier is taken to exist when any child has an amount, or has a hidden
        /// positive default amount.
        /// </summary>
        public IOrderItemGroupModifierModel GetModifierFor(IAvailableGroupModifierModel availableModifier)
        {
            if (availableModifier == null)
                throw new ArgumentNullException("availableModifier");

            if (availableModifier.Owner != this)
                throw new ArgumentException("Alien available modifier", "availableModifier");

            if (availableModifier.AvailableModifiers.All(m => m.Amount == 0 && (m.DefaultAmount == 0 || !m.HideIfDefaultAmount)))
                throw new ArgumentException("Modifier for available modifier not exists", "availableModifier");

            if (State != OrderProductState.Added)
                throw new InvalidOperationException();

            return this.modifiers.OfType<IOrderItemGroupModifierModel>().Single(m => m.Id == availableModifier.ProductTreeNode.Id);
        }

        /// <summary>
        /// Refused when any child of the group already has an amount; the new group modifier is not
        /// yet added to the set.
        /// </summary>
        public IOrderItemGroupModifierModel CreateModifierFor(IAvailableGroupModifierModel availableModifier)
        {
            if (availableModifier == null)
                throw new ArgumentNullException("availableModifier");

            if (availableModifier.Owner != this)
                throw new ArgumentException("Alien available modifier", "availableModifier");

            if (availableModifier.AvailableModifiers.Any(m => m.Amount > 0))
                throw new ArgumentException("Modifier for available modifier already exists", "availableModifier");

            if (State != OrderProductState.Added)
                throw new InvalidOperationException();

            return new OrderItemGroupModifierModel(availableModifier.ProductTreeNode.Id, this, Order, availableModifier);
        }

        /// <summary>
        /// Accepts only this product's own modifier, with a non-zero amount, while the item is
        /// Added.
        /// </summary>
        public void AddModifier(IOrderItemModifierModel modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            if (modifier.ParentProduct != this)
                throw new ArgumentException("Alien modifier", "modifier");

            if (modifier.Amount == decimal.Zero)
                throw new ArgumentException("Modifier with zero amount", "modifier");

            if (State != OrderProductState.Added)
                throw new InvalidOperationException();

            this.modifiers.Add(modifier);
        }

        /// <summary>
        /// The new comment is filled from the builder before it is added, then it becomes the
        /// order's selected item.
        /// </summary>
        private void CreateAndAddCommentModel(IProductOrderItemComment productOrderItemComment)
        {
            var comment = new OrderItemProductCommentModel(this, this.Order);
            comment.Update(productOrderItemComment);

            this.commentSingleValueCollection.Add(comment);
            Order.SelectedItem = comment;
        }

        /// <summary>
        /// Only called when a comment exists; Single throws on an empty collection. Selection
        /// returns to the product.
        /// </summary>
        private void RemoveCommentModel()
        {
            var comment = this.commentSingleValueCollection.Single();
            this.commentSingleValueCollection.RemoveAt(0);
            comment.Dispose();

            Order.SelectedItem = this;
        }

        /// <summary>
        /// Sets the builder flag first, so the new mix model reads the builder's MixDeleted.
        /// </summary>
        public void AddMix()
        {
            if (mixSingleValueCollection.Count > 0)
                throw new InvalidOperationException("Mix already exists");

            ProductOrderItem.HasMix = true;
            CreateAndAddMixModel();
        }

        private void CreateAndAddMixModel()
        {
            var mix = new OrderItemMixModel(Guid.NewGuid(), this, this.Order);

            mix.Update(ProductOrderItem.MixDeleted);

            mixSingleValueCollection.Add(mix);
            Order.SelectedItem = mix;
        }

        /// <summary>
        /// Clears both builder flags after removing the model, and moves the selection back to the
        /// product.
        /// </summary>
        public void RemoveMix()
        {
            if (mixSingleValueCollection.Count == 0)
                throw new InvalidOperationException("Mix not exists");

            RemoveMixModel();
            ProductOrderItem.HasMix = false;
            ProductOrderItem.MixDeleted = false;

            Order.SelectedItem = this;
        }

        private void RemoveMixModel()
        {
            var mix = mixSingleValueCollection.Single();
            mixSingleValueCollection.RemoveAt(0);
            mix.Dispose();
        }

        public void SetOpenPrice(decimal price) {
            Services.Orders.SetOpenPrice(price, ProductOrderItem);
        }

        /// <summary>
        /// True when any non-deleted simple modifier, or any non-deleted child of a group modifier,
        /// requires a commodity mark.
        /// </summary>
        public bool HasMarkModifiers()
        {
            var simpleMarkModifiers = Modifiers.OfType<IOrderItemSimpleModifierModel>().Where(m => m.IsCommodityMarkRequired && !m.Deleted);
            var childMarkModifiers = Modifiers.OfType<IOrderItemGroupModifierModel>().SelectMany(m => m.Modifiers).Where(m => m.IsCommodityMarkRequired && !m.Deleted);
            return simpleMarkModifiers.Any() || childMarkModifiers.Any();
        }

        /// <summary>
        /// True for items with fixed containers when the default cash register reports OFD version
        /// 1.2 or higher; false when there is no default register.
        /// </summary>
        private bool IsPackagedMark
        {
            get => ProductOrderItem.FixedContainers.Any() && Services.LocalDevices.DefaultCashRegister?.IsOfdVersion12OrHigher == true;
        }

        /// <summary>
        /// Appends the size name after a space: a name "Latte" with size "L" gives "Latte L";
        /// without a size the plain name is returned.
        /// </summary>
        private string CalcProductNameWithSize()
        {
            if (this.ProductSize == null)
                    return this.LocalizedName;

            return $"{this.LocalizedName} {this.ProductSize.Name}";
        }

        #endregion

        #region Аллтернские группы

        /// <summary>
        /// Union merges the dish's groups with those of its modifiers and drops duplicates.
        /// </summary>
        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups()
        {
            var productsAllergenGroups = ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(Dish.Id);

            var modifiersAllergenGroups = Modifiers.OfType<IHasAllergenGroups>().SelectMany(m => m.GetAllergenGroups());

            return productsAllergenGroups.Union(modifiersAllergenGroups).ToList();
        }

        #endregion Аллтернские группы

        #region Tooltip

        /// <summary>
        /// Builds a multi-line tooltip: the price, then the price list document and selective
        /// discounts when present, then the price with modifiers when there are any. The course
        /// follows when above 1, and the cooking or serving time last.
        /// </summary>
        public string GetTooltipMessage()
        {
            var tooltipContent = new StringBuilder()
                .AppendFormat(OrderScreenLocalResources.PriceFormat,
                    new DecimalToMoneyConverter().Convert(Price, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture));

            if (PriceListDocumentName != null)
            {
                tooltipContent
                    .Append(Environment.NewLine)
                    .Append(PriceListDocumentName);
            }

            if (SelectivelyAppliedDiscounts != null)
            {
                tooltipContent
                    .Append(Environment.NewLine)
                    .Append(SelectivelyAppliedDiscounts);
            }

            if (Modifiers.Count > 0)
            {
                tooltipContent
                    .Append(Environment.NewLine)
                    .AppendFormat(OrderScreenLocalResources.PriceWithModifiersFormat,
                        new DecimalToMoneyConverter().Convert(PriceWithChildren, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture));
            }

            if (Course > 1)
            {
                tooltipContent
                    .Append(Environment.NewLine)
                    .AppendFormat(OrderScreenLocalResources.CourseFormat, Course);
            }

            // Elapsed minutes are truncated, not rounded: 7.9 minutes shows as 7. Delivery orders
            // never show these times.
            if(State == OrderProductState.CookingStarted && !Order.IsDeliveryOrder)
            {
                if (this.CookingStartTime != null)
                {
                    var cookingStartTime = CookingStartTime.Value;
                    var elapsedMinutes = ModelFactory.CurrentTime.CurrentTime - cookingStartTime;

                    tooltipContent
                        .Append(Environment.NewLine)
                        .AppendFormat(OrderScreenLocalResources.CookingStartTimeFormat,
                            string.Format(TableViewsLocalResources.ElapsedMinutesTemplate,
                            (int)elapsedMinutes.TotalMinutes));
                }
            }
            else if (State == OrderProductState.Served && !Order.IsDeliveryOrder)
            {
                if (this.CookingServeTime != null)
                {
                    var elapsedMinutes = ModelFactory.CurrentTime.CurrentTime - this.CookingServeTime.Value;

                    tooltipContent
                        .Append(Environment.NewLine)
                        .AppendFormat(OrderScreenLocalResources.CookingServeTimeFormat,
                            string.Format(TableViewsLocalResources.ElapsedMinutesTemplate,
                            (int)elapsedMinutes.TotalMinutes));
                }
            }

            return tooltipContent.ToString();
        }

        #endregion Tooltip

        /// <summary>
        /// Orders the children so that comments come first and the mix last. Modifiers are ranked
        /// by their binding rank if simple, otherwise by their group rank; any other type would
        /// fail the group cast.
        /// </summary>
        private sealed class ProductChildrenComparer : IComparer<IOrderItemModel>
        {
            public int Compare(IOrderItemModel x, IOrderItemModel y)
            {
                if (x is IOrderItemCommentModelBase)
                    return y is IOrderItemCommentModelBase ? 0 : -1;
                if (y is IOrderItemCommentModelBase)
                    return 1;

                if (x is IOrderItemMixModel)
                    return y is IOrderItemMixModel ? 0 : 1;
                if (y is IOrderItemMixModel)
                    return -1;

                Func<IOrderItemModel, int> getRank = item =>
                {
                    var simpleModifier = item as IOrderItemSimpleModifierModel;
                    return simpleModifier != null
                        ? simpleModifier.ChoiceBinding.Rank
                        : ((IOrderItemGroupModifierModel)item).Rank;
                };
                return getRank(x).CompareTo(getRank(y));
            }
        }
    }
}
