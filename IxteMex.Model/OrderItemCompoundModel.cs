using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Model.Orders;

namespace IxteMex.Model
{
    /// <summary>
    /// A compound dish of the order (a dish of one or two halves by a modifier schema): its
    /// components, its common modifiers (with the hidden default ones shown at zero amount) and its
    /// comment are its children. Like a dish it has a guest, a course, maybe a combo, and a state
    /// the order item's times give (Update); the amount is the sum of the halves' amounts.
    /// </summary>
    internal sealed class OrderItemCompoundModel : OrderItemModel, IOrderItemCompoundModel
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemCompoundModel> Tracker;

        private static readonly DependencyPropertyKey AmountPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.Amount, decimal.Zero);
        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey StatePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.State, OrderProductState.Added);
        public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;
        public static readonly DependencyProperty CourseProperty = DependencyPropertyHelper<OrderItemCompoundModel>.Register(o => o.Course, 1, (self, e) => self.OnCourseChanged(e));
        public static readonly DependencyProperty ComboProperty = DependencyPropertyHelper<OrderItemCompoundModel>.Register(o => o.Combo);
        public static readonly DependencyProperty GuestProperty = DependencyPropertyHelper<OrderItemCompoundModel>.Register(o => o.Guest, (self, e) => self.OnGuestChanged());
        public static readonly DependencyProperty DiscountProperty = DependencyPropertyHelper<OrderItemCompoundModel>.Register(o => o.Discount);
        public static readonly DependencyProperty HasAllergenGroupsProperty = DependencyPropertyHelper<OrderItemCompoundModel>.Register(o => o.HasAllergenGroups);
        private static readonly DependencyPropertyKey PricePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.Price, decimal.Zero);
        public static readonly DependencyProperty PriceProperty = PricePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey PriceWithChildrenPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.PriceWithChildren, decimal.Zero);
        public static readonly DependencyProperty PriceWithChildrenProperty = PriceWithChildrenPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey PriceListDocumentNamePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.PriceListDocumentName);
        public static readonly DependencyProperty PriceListDocumentNameProperty = PriceListDocumentNamePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey PrintTimePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.PrintTime);
        public static readonly DependencyProperty PrintTimeProperty = PrintTimePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey CookingStartTimePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.CookingStartTime);
        public static readonly DependencyProperty CookingStartTimeProperty = CookingStartTimePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey CookingFinishTimePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.CookingFinishTime);
        public static readonly DependencyProperty CookingFinishTimeProperty = CookingFinishTimePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey CookingServeTimePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.CookingServeTime);
        public static readonly DependencyProperty CookingServeTimeProperty = CookingServeTimePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ProductSizePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ProductSize);
        public static readonly DependencyProperty ProductSizeProperty = ProductSizePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey CommentPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.Comment);
        public static readonly DependencyProperty CommentProperty = CommentPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IntegerAmountPartPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.IntegerAmountPart);
        public static readonly DependencyProperty IntegerAmountPartProperty = IntegerAmountPartPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey FractionalAmountPartPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.FractionalAmountPart);
        public static readonly DependencyProperty FractionalAmountPartProperty = FractionalAmountPartPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey SelectivelyAppliedDiscountsPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.SelectivelyAppliedDiscounts);
        public static readonly DependencyProperty SelectivelyAppliedDiscountsProperty = SelectivelyAppliedDiscountsPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ProductNameWithSizePropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ProductNameWithSize);
        public static readonly DependencyProperty ProductNameWithSizeProperty = ProductNameWithSizePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ShowPriceBorderPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ShowPriceBorder, false);
        public static readonly DependencyProperty ShowPriceBorderProperty = ShowPriceBorderPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ShowCourseButtonPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ShowCourseButton, false);
        public static readonly DependencyProperty ShowCourseButtonProperty = ShowCourseButtonPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ShowGuestButtonPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ShowGuestButton, false);
        public static readonly DependencyProperty ShowGuestButtonProperty = ShowGuestButtonPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ShowCookingTimerBorderPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ShowCookingTimerBorder, false);
        public static readonly DependencyProperty ShowCookingTimerBorderProperty = ShowCookingTimerBorderPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ShowPackedButtonPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ShowPackedButton, false);
        public static readonly DependencyProperty ShowPackedButtonProperty = ShowPackedButtonPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ShowUnPackedButtonPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ShowUnPackedButton, false);
        public static readonly DependencyProperty ShowUnPackedButtonProperty = ShowUnPackedButtonPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ShowUnserveBorderPropertyKey = DependencyPropertyHelper<OrderItemCompoundModel>.RegisterReadOnly(o => o.ShowUnserveBorder, false);
        public static readonly DependencyProperty ShowUnserveBorderProperty = ShowUnserveBorderPropertyKey.DependencyProperty;

        private readonly ObservableCollectionEx<IOrderItemComponentModel> components;
        private readonly ObservableCollectionEx<IOrderItemCompoundModifierModel> modifiers;
        private readonly ObservableCollectionEx<IOrderItemZeroAmountCompoundModifierModel> zeroAmountModifiers;
        private readonly ObservableCollectionEx<IOrderItemModel> commentSingleValueCollection;
        private readonly CompositeCollectionEx<IOrderItemModel> children;

        private bool inUpdate;

        /// <summary>
        /// The halves' ids with their modifiers' ids and amounts as last built: a half's model is
        /// rebuilt when its modifiers change (the component model reads them once).
        /// </summary>
        private string componentsSignature;

        static OrderItemCompoundModel()
        {
            var orderPath = ObjectPath.CreatePath(OrderProperty);
            var statePath = ObjectPath.CreatePath(StateProperty);
            var deletedPath = ObjectPath.CreatePath(DeletedProperty);

            // The same display and action rules as a dish of the order, the dish's own data
            // (open price) aside: a compound has no amount steps of its own.
            Tracker = GetWrapperFor<OrderItemCompoundModel>()
                .AddDependency(IntegerAmountPartPropertyKey, m => DecimalUtils.GetFormattedIntegerAmountPart(m.Amount), AmountProperty)
                .AddDependency(FractionalAmountPartPropertyKey, m => DecimalUtils.GetFormattedFractionalAmountPart(m.Amount), AmountProperty)
                .AddDependency(SelectivelyAppliedDiscountsPropertyKey,
                               m => m.Order != null ? SelectivelyAppliedDiscountsStringViewBuilder.CalculateFor(m.Order.Discounts, m.CompoundOrderItem) : null,
                               orderPath.Combine((IOrderModel o) => o.Discounts))
                .AddDependency(ProductNameWithSizePropertyKey,
                               m => m.ProductSize == null ? m.LocalizedName : $"{m.LocalizedName} {m.ProductSize.Name}",
                               ObjectPath.CreatePath(ProductSizeProperty), ObjectPath.CreatePath(LocalizedNameProperty))
                .OverrideDependency(CanChangeAmountPropertyKey,
                                    (m, b) => m.State != OrderProductState.Archived && !m.IsPrinted && m.Combo == null && b(),
                                    statePath, ObjectPath.CreatePath(ComboProperty))
                .OverrideDependency(CanDeletePropertyKey,
                                    (m, b) => m.State != OrderProductState.Archived && m.Combo == null && b(),
                                    statePath, ObjectPath.CreatePath(ComboProperty))
                .OverrideDependency(CanAddOnePropertyKey,
                                    (m, b) => b() && m.Amount + 1m <= 999.999m && m.State != OrderProductState.Archived && !m.IsPrinted && m.Combo == null,
                                    statePath, ObjectPath.CreatePath(AmountProperty), ObjectPath.CreatePath(ComboProperty))
                .OverrideDependency(CanRemoveOnePropertyKey,
                                    (m, b) => b() && m.Amount > 1m && m.State == OrderProductState.Added && m.Combo == null,
                                    statePath, ObjectPath.CreatePath(AmountProperty), ObjectPath.CreatePath(ComboProperty))
                .OverrideDependency(CanCopyOnePropertyKey, (m, b) => b() && m.Combo == null,
                                    statePath, ObjectPath.CreatePath(ComboProperty))
                .AddDependency(ShowPriceBorderPropertyKey,
                               m => (m.Order.IsDeliveryOrder || m.Order.IsFastFoodOrder ||
                                     ((m.Course == 1 && !m.Order.IsCourseViewMode) || (m.Order.Guests.Count == 1 && m.Order.IsCourseViewMode) ||
                                      m.State > OrderProductState.PrintedNotCooking) &&
                                     m.State != OrderProductState.CookingStarted && m.State != OrderProductState.CookingCompleted &&
                                     m.State != OrderProductState.Packed) &&
                                    m.Combo == null && !m.Deleted,
                               statePath, ObjectPath.CreatePath(CourseProperty), ObjectPath.CreatePath(ComboProperty), deletedPath,
                               orderPath.Combine(OrderModel.IsCourseViewModeProperty), orderPath.Combine<IOrderModel>(o => o.Guests))
                .AddDependency(ShowCourseButtonPropertyKey,
                               m => !m.Deleted && m.Course != 1 && !m.Order.IsCourseViewMode && m.State < OrderProductState.CookingStarted,
                               deletedPath, statePath, ObjectPath.CreatePath(CourseProperty), orderPath.Combine(OrderModel.IsCourseViewModeProperty))
                .AddDependency(ShowGuestButtonPropertyKey,
                               m => !m.Deleted && m.Order.IsCourseViewMode && m.Order.Guests.Count > 1 && m.State < OrderProductState.CookingStarted,
                               deletedPath, statePath, orderPath.Combine(OrderModel.IsCourseViewModeProperty), orderPath.Combine<IOrderModel>(o => o.Guests))
                .AddDependency(ShowCookingTimerBorderPropertyKey,
                               m => !m.Order.IsDeliveryOrder && !m.Order.IsFastFoodOrder && !m.Deleted &&
                                    (m.State == OrderProductState.CookingStarted || m.State == OrderProductState.CookingCompleted || m.State == OrderProductState.Packed),
                               statePath, deletedPath)
                .AddDependency(ShowPackedButtonPropertyKey,
                               m => m.Order.IsDeliveryOrder && Services.Config.PackedStatusOnCookingEnabled && !m.Order.IsFastFoodOrder &&
                                    m.State == OrderProductState.CookingCompleted && !m.Deleted,
                               statePath, deletedPath)
                .AddDependency(ShowUnPackedButtonPropertyKey,
                               m => m.Order.IsDeliveryOrder && Services.Config.PackedStatusOnCookingEnabled && !m.Order.IsFastFoodOrder &&
                                    m.State == OrderProductState.Packed && !m.Deleted,
                               statePath, deletedPath)
                .AddDependency(ShowUnserveBorderPropertyKey,
                               m => !m.Order.IsDeliveryOrder && m.State == OrderProductState.Served && !m.Deleted,
                               statePath, deletedPath);
        }

        public OrderItemCompoundModel(Guid id, ICompoundOrderItemBuilder compoundOrderItem, IOrderModel order) : base(id, order)
        {
            CompoundOrderItem = compoundOrderItem ?? throw new ArgumentNullException(nameof(compoundOrderItem));
            LocalizedName = compoundOrderItem.GetLocalizedName();

            components = AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemComponentModel>());
            modifiers = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemCompoundModifierModel>());
            zeroAmountModifiers = AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemZeroAmountCompoundModifierModel>());
            commentSingleValueCollection = AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemModel>());
            // The comment first, then the halves, then the common modifiers (real ones, then the
            // hidden default ones shown at zero amount).
            children = AddDisposable(new CompositeCollectionEx<IOrderItemModel>(
                commentSingleValueCollection,
                ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemComponentModel>.Create(components),
                ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemCompoundModifierModel>.Create(modifiers),
                ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemZeroAmountCompoundModifierModel>.Create(zeroAmountModifiers)));

            StartTracking(Tracker);
            InitFinished();
        }

        public ICompoundOrderItemBuilder CompoundOrderItem { get; private set; }

        public IRootOrderItemBuilder BaseOrderItem => CompoundOrderItem;

        public ICookingOrderItemBuilder CookingItem => CompoundOrderItem;

        public IReadOnlyCollection<IOrderItemComponentModel> Components => components;

        public IEnumerable<IOrderItemCompoundModifierModel> Modifiers => modifiers;

        /// <summary>
        /// A compound has no mix line (a mix belongs to a simple dish).
        /// </summary>
        public IOrderItemMixModel Mix => null;

        public IOrderItemCommentModelBase Comment => (IOrderItemCommentModelBase)GetValue(CommentProperty);

        /// <summary>
        /// A compound's mark is its primary component's (the one the order's mark search compares).
        /// </summary>
        public ICommodityMarkInfo CommodityMark => CompoundOrderItem.PrimaryComponent.CommodityMark;

        public decimal Amount { get => (decimal)GetValue(AmountProperty); private set => SetValue(AmountPropertyKey, value); }
        public OrderProductState State { get => (OrderProductState)GetValue(StateProperty); private set => SetValue(StatePropertyKey, value); }
        public int Course { get => (int)GetValue(CourseProperty); set => SetValue(CourseProperty, value); }
        public IOrderItemComboModel Combo { get => (IOrderItemComboModel)GetValue(ComboProperty); set => SetValue(ComboProperty, value); }
        public IOrderItemGuestModel Guest { get => (IOrderItemGuestModel)GetValue(GuestProperty); set => SetValue(GuestProperty, value); }
        public IFlyerDiscountItem Discount { get => (IFlyerDiscountItem)GetValue(DiscountProperty); set => SetValue(DiscountProperty, value); }
        public bool HasAllergenGroups { get => (bool)GetValue(HasAllergenGroupsProperty); set => SetValue(HasAllergenGroupsProperty, value); }
        public decimal Price { get => (decimal)GetValue(PriceProperty); private set => SetValue(PricePropertyKey, value); }
        public decimal PriceWithChildren { get => (decimal)GetValue(PriceWithChildrenProperty); private set => SetValue(PriceWithChildrenPropertyKey, value); }
        public string PriceListDocumentName { get => (string)GetValue(PriceListDocumentNameProperty); private set => SetValue(PriceListDocumentNamePropertyKey, value); }
        public DateTime? PrintTime { get => (DateTime?)GetValue(PrintTimeProperty); private set => SetValue(PrintTimePropertyKey, value); }
        public DateTime? CookingStartTime { get => (DateTime?)GetValue(CookingStartTimeProperty); private set => SetValue(CookingStartTimePropertyKey, value); }
        public DateTime? CookingFinishTime { get => (DateTime?)GetValue(CookingFinishTimeProperty); private set => SetValue(CookingFinishTimePropertyKey, value); }
        public DateTime? CookingServeTime { get => (DateTime?)GetValue(CookingServeTimeProperty); private set => SetValue(CookingServeTimePropertyKey, value); }
        public IProductSize ProductSize { get => (IProductSize)GetValue(ProductSizeProperty); private set => SetValue(ProductSizePropertyKey, value); }

        public string IntegerAmountPart => (string)GetValue(IntegerAmountPartProperty);
        public string FractionalAmountPart => (string)GetValue(FractionalAmountPartProperty);
        public string SelectivelyAppliedDiscounts => (string)GetValue(SelectivelyAppliedDiscountsProperty);
        public string ProductNameWithSize => (string)GetValue(ProductNameWithSizeProperty);
        public bool ShowPriceBorder => (bool)GetValue(ShowPriceBorderProperty);
        public bool ShowCourseButton => (bool)GetValue(ShowCourseButtonProperty);
        public bool ShowGuestButton => (bool)GetValue(ShowGuestButtonProperty);
        public bool ShowCookingTimerBorder => (bool)GetValue(ShowCookingTimerBorderProperty);
        public bool ShowPackedButton => (bool)GetValue(ShowPackedButtonProperty);
        public bool ShowUnPackedButton => (bool)GetValue(ShowUnPackedButtonProperty);
        public bool ShowUnserveBorder => (bool)GetValue(ShowUnserveBorderProperty);

        /// <summary>
        /// The first half's name, with the size when the compound has one.
        /// </summary>
        public string PrimaryComponentNameWithSize
        {
            get
            {
                var name = CompoundOrderItem.PrimaryComponent.GetEntryLocalizedName();
                return ProductSize == null ? name : $"{name} {ProductSize.Name}";
            }
        }

        public bool IsPrinted => State != OrderProductState.Added;

        public override string Name => CompoundOrderItem.GetName();

        public override bool IsTimePayService => false;

        public override IReadOnlyList<IOrderItemModel> Children => children;

        public override bool HasChildren => true;

        public override bool IncludeInLinearList => true;

        /// <summary>
        /// Takes the order item (a newer copy of the same item on an order update): amount, times,
        /// state for the order's status, guest, course, combo, halves, modifiers, comment, prices.
        /// </summary>
        public void Update(ICompoundOrderItemBuilder compoundOrderItem, OrderStatus baseOrderStatus, IOrderPrices orderPrices = null)
        {
            if (compoundOrderItem == null)
                throw new ArgumentNullException(nameof(compoundOrderItem));
            if (compoundOrderItem.Id != Id)
                throw new ArgumentException("Wrong CashServer orderItem id");

            inUpdate = true;
            try
            {
                CompoundOrderItem = compoundOrderItem;
                var prices = orderPrices ?? Order.OrderPrices;

                Amount = compoundOrderItem.GetAmount();
                PrintTime = compoundOrderItem.PrintTime;
                CookingStartTime = compoundOrderItem.CookingStartTime;
                CookingFinishTime = compoundOrderItem.CookingFinishTime;
                CookingServeTime = compoundOrderItem.ServeTime;
                ProductSize = compoundOrderItem.ProductSize;
                Course = compoundOrderItem.Course;
                Guest = Order.Guests.SingleOrDefault(g => g.Id == compoundOrderItem.GuestId) ?? Order.Guests.FirstOrDefault();
                Deleted = compoundOrderItem.IsDeleted();
                LocalizedName = compoundOrderItem.GetLocalizedName();

                var state = compoundOrderItem.CalculateItemState(baseOrderStatus);
                State = baseOrderStatus == OrderStatus.CLOSED && state.In(OrderProductState.Served, OrderProductState.CookingStarted, OrderProductState.CookingCompleted)
                    ? OrderProductState.Archived
                    : state;

                var combo = compoundOrderItem.TryGetCombo(Order.Builder);
                Combo = combo == null ? null : Order.Combos.SingleOrDefault(c => c.Id == combo.Id);

                UpdateComponents(prices);
                UpdateModifiers(prices);
                UpdateComment();
                UpdateSalePrice(prices);

                HasAllergenGroups = compoundOrderItem.WithIncludedChildren().Any(e => Services.AllergenGroup.HasAllergenGroups(e.Dish.Id));
            }
            finally
            {
                inUpdate = false;
            }
        }

        public void ChangeAmount(decimal amount)
        {
            Services.Orders.ChangeCookingItemAmount(CompoundOrderItem, amount);
            Amount = CompoundOrderItem.GetAmount();
            UpdateComponents(Order.OrderPrices);
            UpdateModifiers(Order.OrderPrices);
            UpdateSalePrice();
        }

        public void RemoveFromCombo()
        {
            Combo = null;
        }

        public void Packed()
        {
            Services.Orders.SetPackedTime(CompoundOrderItem, DateTime.Now);
            State = OrderProductState.Packed;
        }

        public void UnPacked()
        {
            Services.Orders.SetPackedTime(CompoundOrderItem, null);
            State = OrderProductState.CookingCompleted;
        }

        public void Serve()
        {
            Services.Orders.SetServeTime(CompoundOrderItem, DateTime.Now, true);
            CookingFinishTime = CompoundOrderItem.CookingFinishTime;
            CookingServeTime = CompoundOrderItem.ServeTime;
            State = OrderProductState.Served;
        }

        /// <summary>
        /// As for a dish: back to cooked when the cooking time has run out, else back to cooking.
        /// </summary>
        public void UnServe()
        {
            var cookingTime = CookingStartTime == null ? null : (TimeSpan?)(DateTime.Now - CookingStartTime.Value);
            var required = CompoundOrderItem.CookingRequiredTime;
            if (cookingTime != null && required != null && cookingTime.Value > required.Value)
            {
                if (CookingFinishTime == null)
                {
                    CookingFinishTime = DateTime.Now;
                    CompoundOrderItem.CookingFinishTime = CookingFinishTime.Value;
                }
                State = OrderProductState.CookingCompleted;
            }
            else
            {
                CookingFinishTime = null;
                CompoundOrderItem.CookingFinishTime = null;
                State = OrderProductState.CookingStarted;
            }
            Services.Orders.SetServeTime(CompoundOrderItem, null, true);
        }

        public override void SetDeleted()
        {
            Deleted = true;
        }

        public override void UpdateSalePrice(IOrderPrices orderPrices = null)
        {
            if (IsDisposed || Order.Builder.Items.Count == 0)
                return;

            var prices = orderPrices ?? Order.OrderPrices;
            Price = CompoundOrderItem.PrimaryComponent.AsSequence<IDishOrderEntry>()
                .Concat(CompoundOrderItem.SecondaryComponent == null ? Enumerable.Empty<IDishOrderEntry>() : CompoundOrderItem.SecondaryComponent.AsSequence<IDishOrderEntry>())
                .Sum(c => prices[c].Cost);
            PriceWithChildren = CompoundOrderItem.CalculateCostWithChildren(prices);
            PriceListDocumentName = Services.PriceList.GetPriceListDocument(CompoundOrderItem.PrimaryComponent.PriceListDocumentId)?.Name;
            components.ForEach(c => c.UpdateSalePrice(prices));
            modifiers.ForEach(m => m.UpdateSalePrice(prices));
        }

        /// <summary>
        /// Only delivery and banquet orders keep predefined prices: each half and common modifier
        /// gets its price from the price list, ignoring the stored one.
        /// </summary>
        public override void UpdatePredefinedPriceIfNeed()
        {
            if (IsDisposed || !Order.Builder.IsDeliveryOrBanquetOrder())
                return;

            var prices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(CompoundOrderItem.AsSequence<IRootOrderItem>(), Order.Builder);
            CompoundOrderItem.PrimaryComponent.PredefinedPrice = prices[CompoundOrderItem.PrimaryComponent].Price;
            if (CompoundOrderItem.SecondaryComponent != null)
                CompoundOrderItem.SecondaryComponent.PredefinedPrice = prices[CompoundOrderItem.SecondaryComponent].Price;
            foreach (var modifier in CompoundOrderItem.CommonModifiers)
                modifier.PredefinedPrice = prices[modifier].Price;
        }

        public decimal GetSalePriceIgnoringPredefinedPrice()
        {
            var prices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(CompoundOrderItem.AsSequence<IRootOrderItem>(), Order.Builder);
            return CompoundOrderItem.CalculateCostWithChildren(prices);
        }

        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups()
        {
            var productIds = CompoundOrderItem.WithIncludedChildren().Select(e => e.Dish.Id).Distinct().ToArray();
            return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
        }

        protected override void OrderChanged(IOrderModel previousOrder, IOrderModel currentOrder)
        {
            base.OrderChanged(previousOrder, currentOrder);
            foreach (var component in components)
                component.Order = Order;
            foreach (var modifier in modifiers)
                modifier.Order = Order;
            foreach (var modifier in zeroAmountModifiers)
                modifier.Order = Order;
            if (Comment != null)
                Comment.Order = Order;
        }

        /// <summary>
        /// The halves are rebuilt when the order item's halves or their modifiers changed; else
        /// the models are kept (their prices follow UpdateSalePrice).
        /// </summary>
        private void UpdateComponents(IOrderPrices prices)
        {
            var expected = new[] { CompoundOrderItem.PrimaryComponent, CompoundOrderItem.SecondaryComponent }.Where(c => c != null).ToList();
            var signature = string.Join(";", expected.Select(c => c.Id + ":" + c.Amount + ":" +
                string.Join(",", c.Modifiers.Select(m => m.Id + "=" + m.Amount))));
            if (signature == componentsSignature)
                return;

            componentsSignature = signature;

            components.DisposeItemsAndClear();
            for (var i = 0; i < expected.Count; i++)
                components.Add(new OrderItemComponentModel(Order, this, expected[i], i == 0, prices));
        }

        private void UpdateModifiers(IOrderPrices prices)
        {
            var entries = CompoundOrderItem.CommonModifiers.Cast<IChoiceBindingEntry>().ToList();
            foreach (var removed in modifiers.Where(m => entries.All(e => e.Id != m.Id)).ToList())
            {
                modifiers.Remove(removed);
                removed.Dispose();
            }

            var current = modifiers.ToDictionary(m => m.Id);
            foreach (var entry in entries)
            {
                if (current.TryGetValue(entry.Id, out var modifier))
                    modifier.Update(entry, prices);
                else
                    modifiers.Add(new OrderItemCompoundModifierModel(entry.Id, Order, this, entry, prices));
            }

            // A hidden child of a common group with a default amount and no real entry shows at
            // zero amount.
            var realBindings = entries.Select(e => e.ChildChoiceBinding).Where(b => b != null).ToHashSet();
            var expectedZero = CompoundOrderItem.FixedCommonGroupModifiers
                .SelectMany(g => g.ChildBindings
                    .Where(cb => cb.GetDefaultAmount(CompoundOrderItem, g.ProductGroup) > 0 && cb.HideIfDefaultAmount && !realBindings.Contains(cb))
                    .Select(cb => Tuples.Pair(cb, g.ProductGroup)))
                .ToDictionary(p => p.First, p => p.Second);
            foreach (var stale in zeroAmountModifiers.Where(z => !expectedZero.ContainsKey(z.ChoiceBinding)).ToList())
            {
                zeroAmountModifiers.Remove(stale);
                stale.Dispose();
            }
            var existingZero = zeroAmountModifiers.Select(z => z.ChoiceBinding).ToHashSet();
            foreach (var pair in expectedZero.Where(p => !existingZero.Contains(p.Key)))
                zeroAmountModifiers.Add(new OrderItemZeroAmountCompoundModifierModel(Guid.NewGuid(), Order, this, pair.Key, pair.Value, false, State));
        }

        private void UpdateComment()
        {
            var orderItemComment = CompoundOrderItem.Comment;
            var comment = (OrderItemCommentModelBase)Comment;
            if (orderItemComment == null && comment != null)
            {
                commentSingleValueCollection.Clear();
                SetValue(CommentPropertyKey, null);
                comment.Dispose();
            }
            else if (orderItemComment != null && comment == null)
            {
                var newComment = new OrderItemCompoundCommentModel(this, Order);
                newComment.Update(orderItemComment);
                commentSingleValueCollection.Add(newComment);
                SetValue(CommentPropertyKey, newComment);
            }
            else if (orderItemComment != null)
            {
                comment.Update(orderItemComment);
            }
        }

        /// <summary>
        /// A course or guest chosen by the user is written to the order item; values coming from
        /// Update are not echoed back.
        /// </summary>
        private void OnCourseChanged(DpChangedEventArgs<int> args)
        {
            if (inUpdate || CompoundOrderItem == null)
                return;
            var previous = CompoundOrderItem.Course;
            CompoundOrderItem.Course = args.NewValue;
            if (previous != args.NewValue)
                Services.FrontEvents.FireChangedItemCourse(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(CompoundOrderItem), args.NewValue, previous);
        }

        private void OnGuestChanged()
        {
            if (inUpdate || Guest == null)
                return;
            CompoundOrderItem.GuestId = Guest.BaseOrderGuest.Id;
        }
    }
}
