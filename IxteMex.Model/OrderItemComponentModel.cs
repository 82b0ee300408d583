/*
 * Models one component of a compound order item as a WPF dependency object owned by a parent
 * compound model, with read-only properties for its name, amount, prices, price-list name, state
 * and discounts. The constructor takes the amount and prices from the supplied IOrderPrices,
 * builds a model for each component modifier and a placeholder for each hidden default-amount
 * group binding, and then starts the dependency tracker. The tracker makes State and Deleted
 * follow the parent and disables amount editing and deletion on this row. Children is a filtered,
 * sorted view over both modifier collections. UpdateSalePrice recomputes prices whenever Amount
 * changes, and GetTooltipMessage builds the text shown over the row.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.MenuGroup;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.OrderTypes;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.BrarovoWpfUi.ItemsControl;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.ValueConverters;
using Brarovo.Framework;
using Brarovo.Framework.Binding;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using IxteMex.Model.Orders;

namespace IxteMex.Model {
    // Текущий элемент наследуется от OrderItemModel - для того чтобы можно было самостоятельно управлять выделением,
    // и тк в наборе комбо часть элементов не является блюдом и не может иметь запрет на печать, запрещать печать или открывать ее возможность для использующей его модели
    // управлять наследником гораздо более складно чем ее наследнику - поэтому наследуюсь от OrderItemModel
    internal sealed class OrderItemComponentModel : OrderItemModel, IMessageTooltipDataModel, IOrderItemComponentModel {
        /// <summary>
        /// Built once in the static constructor and started per instance by StartTracking; it holds
        /// the overrides and derived properties specific to components.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemComponentModel> Tracker;

        /// <summary>
        /// Read-only view handed out as Children; it is kept current from modifiersInternal and
        /// zeroAmountModifiers through the pipeline built in the constructor.
        /// </summary>
        private readonly ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemCompoundModifierViewModel> children;
        /// <summary>
        /// Models for the component's real modifiers, reconciled by Id in SetModifiers; items are
        /// disposed together with this model because the collection is registered through
        /// AddCollectionWithDisposableItems.
        /// </summary>
        private readonly ObservableCollectionEx<IOrderItemComponentModifierModel> modifiersInternal;
        /// <summary>
        /// Placeholders for group bindings that have a positive default amount and are hidden at
        /// that amount; SetZeroAmountModifiers adds and removes them.
        /// </summary>
        private readonly ObservableCollectionEx<IOrderItemZeroAmountComponentModifierModel> zeroAmountModifiers;
        /// <summary>
        /// Each private key lets only this class set the matching read-only property; bindings and
        /// GetValue use the public DependencyProperty taken from the key.
        /// </summary>
        private static readonly DependencyPropertyKey NamePropertyKey;
        public static readonly DependencyProperty NameProperty;
        private static readonly DependencyPropertyKey AmountPropertyKey;
        public static readonly DependencyProperty AmountProperty;
        private static readonly DependencyPropertyKey PricePropertyKey;
        public static readonly DependencyProperty PriceProperty;
        private static readonly DependencyPropertyKey PriceWithChildrenPropertyKey;
        public static readonly DependencyProperty PriceWithChildrenProperty;
        private static readonly DependencyPropertyKey PriceListDocumentNamePropertyKey;
        public static readonly DependencyProperty PriceListDocumentNameProperty;
        /// <summary>
        /// The key is internal rather than private, so code elsewhere in this assembly can refer to
        /// it.
        /// </summary>
        internal static readonly DependencyPropertyKey StatePropertyKey;
        public static readonly DependencyProperty StateProperty;
        private static readonly DependencyPropertyKey SelectivelyAppliedDiscountsPropertyKey;
        public static readonly DependencyProperty SelectivelyAppliedDiscountsProperty;
        private static readonly DependencyPropertyKey ShowPriceBorderPropertyKey;
        public static readonly DependencyProperty ShowPriceBorderProperty;
        private static readonly DependencyPropertyKey ParentPropertyKey;
        public static readonly DependencyProperty ParentProperty;
        /// <summary>
        /// Unlike the properties above, this one is registered writable, so its public setter works
        /// from outside the class.
        /// </summary>
        public static readonly DependencyProperty HasAllergenGroupsProperty;

        /// <summary>
        /// The keys must be registered before the tracker is built at the end, because the tracker
        /// chain refers to them.
        /// </summary>
        static OrderItemComponentModel()
        {
            NamePropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.Name);
            NameProperty = NamePropertyKey.DependencyProperty;
            // The change callback routes every Amount change to UpdateSalePrice, so prices are
            // recalculated for the new quantity.
            AmountPropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.Amount, decimal.Zero, AmountChanged_UpdateCache);
            AmountProperty = AmountPropertyKey.DependencyProperty;
            PricePropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.Price, decimal.Zero);
            PriceProperty = PricePropertyKey.DependencyProperty;
            PriceWithChildrenPropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.PriceWithChildren, decimal.Zero);
            PriceWithChildrenProperty = PriceWithChildrenPropertyKey.DependencyProperty;
            PriceListDocumentNamePropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.PriceListDocumentName);
            PriceListDocumentNameProperty = PriceListDocumentNamePropertyKey.DependencyProperty;
            StatePropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.State, default(OrderProductState));
            StateProperty = StatePropertyKey.DependencyProperty;
            SelectivelyAppliedDiscountsPropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.SelectivelyAppliedDiscounts);
            SelectivelyAppliedDiscountsProperty = SelectivelyAppliedDiscountsPropertyKey.DependencyProperty;
            ShowPriceBorderPropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.ShowPriceBorder, false);
            ShowPriceBorderProperty = ShowPriceBorderPropertyKey.DependencyProperty;
            ParentPropertyKey = DependencyPropertyHelper<OrderItemComponentModel>.RegisterReadOnly(o => o.Parent);
            ParentProperty = ParentPropertyKey.DependencyProperty;
            HasAllergenGroupsProperty = DependencyPropertyHelper<OrderItemComponentModel>.Register(o => o.HasAllergenGroups);

            // This path resolves to Parent, so State and Deleted are re-evaluated whenever Parent
            // or the combined property on it changes.
            var pathToOrder = ObjectPath.Create((OrderItemComponentModel o) => o.Parent);
            
            // The four overrides ignore the base evaluator and always yield false, so a component
            // row never offers amount change, delete, add one or remove one. ShowPriceBorder is
            // true only while the parent has no Combo. SelectivelyAppliedDiscounts is null without
            // an Order and is otherwise rebuilt when Order or its Discounts change.
            Tracker = GetWrapperFor<OrderItemComponentModel>()
                .OverrideDependency(
                    CanChangeAmountPropertyKey,
                    (m, baseEvaluator) => false)
                .OverrideDependency(
                    CanDeletePropertyKey,
                    (m, baseEvaluator) => false)
                .OverrideDependency(
                    CanAddOnePropertyKey,
                    (m, baseEvaluator) => false)
                .OverrideDependency(
                    CanRemoveOnePropertyKey,
                    (m, baseEvaluator) => false)
                .AddDependency(
                    ShowPriceBorderPropertyKey,
                    i => i.Parent.Combo == null,
                    ObjectPath.CreatePath(ParentProperty).Combine(OrderItemCompoundModel.ComboProperty))
                .AddDependency(StatePropertyKey, 
                    o => o.Parent.State,
                    pathToOrder.Combine(OrderItemCompoundModel.StateProperty))
                .AddDependency(DeletedPropertyKey,
                    o => o.Parent.Deleted,
                    pathToOrder.Combine(DeletedProperty))
                .AddDependency(SelectivelyAppliedDiscountsPropertyKey,
                    m => m.Order == null
                        ? null
                        : SelectivelyAppliedDiscountsStringViewBuilder.CalculateFor(
                            m.Order.Discounts, m.CompoundItemComponent),
                        ObjectPath.CreatePath(OrderProperty)
                            .Combine((IOrderModel o) => o.Discounts));
        }

        /// <summary>
        /// Order of steps matters: Parent and CompoundItemComponent are set before the children
        /// pipeline and SetZeroAmountModifiers read them, the collections exist before they are
        /// filled, and tracking starts only after the initial values are in place.
        /// </summary>
        public OrderItemComponentModel(IOrderModel order,
                                       [NotNull] IOrderItemCompoundModel parent,
                                       [NotNull] ICompoundItemComponent component,
                                       bool isPrimary,
                                       [NotNull] IOrderPrices orderPrices)
            : base(component.Id, order) {
            // Only orderPrices gets an explicit null check; the other arguments are used directly.
            if (orderPrices == null)
                throw new ArgumentNullException("orderPrices");
            Parent = parent;
            CompoundItemComponent = component;
            IsPrimary = isPrimary;

            // The name is set once here and is not tracked afterwards.
            SetValue(NamePropertyKey, component.GetEntryName());

            modifiersInternal = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemComponentModifierModel>());
            // Outside code gets a read-only wrapper; only this class changes modifiersInternal.
            Modifiers = new ReadOnlyObservableCollection<IOrderItemComponentModifierModel>(modifiersInternal);
            zeroAmountModifiers = AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemZeroAmountComponentModifierModel>());
            // Regular modifiers pass through a filter that hides pay-free modifiers at their
            // default amount, and the filter is re-evaluated when a modifier's Amount or Price
            // changes. The result is joined with the unfiltered zero-amount placeholders, sorted
            // by ComponentChildrenComparer and up-cast to IOrderItemModel. The intermediate views
            // are registered with AddDisposable.
            children =
                ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemCompoundModifierViewModel>.Create(
                    AddDisposable(ReadOnlySortingObservableCollection<IOrderItemCompoundModifierViewModel>.Create(
                        new CompositeCollectionEx<IOrderItemCompoundModifierViewModel>(new IReadOnlyList<IOrderItemCompoundModifierViewModel>[] {
                            // Не показываем модификаторы фри нулевой суммы
                            ReadOnlyUpCastingObservableCollection<IOrderItemCompoundModifierViewModel, IOrderItemComponentModifierModel>.Create(
                                AddDisposable(ReadOnlyFilterCollection<IOrderItemComponentModifierModel>.Create(modifiersInternal, m => !ChoiceBindingEntryExtensions.IsPayFreeModifierThatMustBeHidden(m.ChoiceBindingEntry, m.Parent.Amount, m.Price,
                                    Brarovo.CashServer.Services.Extensions.DefaultAmountHelper.GetDefaultAmount(m.ChoiceBindingEntry, CompoundItemComponent)),
                                    OrderItemCompoundModifierModelBase.AmountProperty, OrderItemCompoundModifierModelBase.PriceProperty))),
                            ReadOnlyUpCastingObservableCollection<IOrderItemCompoundModifierViewModel, IOrderItemZeroAmountComponentModifierModel>.Create(zeroAmountModifiers)
                    }), new ComponentChildrenComparer())));
            // A change from the default zero raises the Amount callback, which may run
            // UpdateSalePrice; the lines below then set prices from the supplied orderPrices.
            Amount = component.Amount;
            Price = orderPrices[component].Cost;
            // Component cost plus the cost of each component modifier; for example, a cost of 300
            // with modifiers costing 50 and 20 gives 370.
            PriceWithChildren = orderPrices[component].Cost + component.Modifiers.Sum((IChoiceBindingEntry m) => orderPrices[m].Cost);
            // The null-conditional leaves the name null when no price-list document is found.
            PriceListDocumentName = Services.PriceList.GetPriceListDocument(CompoundItemComponent.PriceListDocumentId)?.Name;
            LocalizedName = CompoundItemComponent.GetEntryLocalizedName();
            // The collection is still empty here, so SetModifiers only adds one model per entry;
            // the ToArray call passes a snapshot.
            SetModifiers(CompoundItemComponent.Modifiers.ToArray(), orderPrices);
            // Must run after SetModifiers, because bindings already covered by real modifiers are
            // excluded from the placeholders.
            SetZeroAmountModifiers();
            var hasModifierInAllergenGroups = Parent.Modifiers.Any(m => Services.AllergenGroup.HasAllergenGroups(m.ChoiceBindingEntry.Dish.Id));
            var hasComponentInAllergenGroups = CompoundItemComponent.Modifiers.Any(m => Services.AllergenGroup.HasAllergenGroups(m.Dish.Id));
            // True if any parent modifier, the component's own dish or any component modifier has
            // allergen groups.
            HasAllergenGroups = hasModifierInAllergenGroups || Services.AllergenGroup.HasAllergenGroups(CompoundItemComponent.Dish.Id) ||
                hasComponentInAllergenGroups;
            // Subscribing after the initial fill keeps those first additions from running the
            // handler; DisposeCore removes the handler.
            modifiersInternal.CollectionChanged += ModifiersInternal_CollectionChanged;
            // Tracked expressions read Parent and Order, so tracking starts only after both are
            // available.
            StartTracking(Tracker);
            InitFinished();
        }

        protected override void DisposeCore()
        {
            // The handler is detached before base disposal, which also disposes the modifier
            // items.
            modifiersInternal.CollectionChanged -= ModifiersInternal_CollectionChanged;
            base.DisposeCore();
        }

        /// <summary>
        /// When the modifiers change, a parent modifier with allergen groups forces true.
        /// Otherwise, if the component dish has no groups, the value follows the current modifiers.
        /// If the dish has groups, the value is left as it is, which the constructor already set to
        /// true.
        /// </summary>
        private void ModifiersInternal_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var hasModifierInAllergenGroups = Parent.Modifiers.Any(m => Services.AllergenGroup.HasAllergenGroups(m.ChoiceBindingEntry.Dish.Id));
            if (hasModifierInAllergenGroups) 
            {
                HasAllergenGroups = true;
                return;    
            }

            if (!ServiceFactory.Instance.AllergenGroup.HasAllergenGroups(CompoundItemComponent.Dish.Id))
            {
                HasAllergenGroups = modifiersInternal.Any(m => Services.AllergenGroup.HasAllergenGroups(m.ChoiceBindingEntry.Dish.Id));
            }
        }

        /// <summary>
        /// The entity this model shows; it is set once in the constructor.
        /// </summary>
        private ICompoundItemComponent CompoundItemComponent { get; }

        #region properties

        public override bool IsTimePayService => false;

        #endregion

        #region public methods

        /// <summary>
        /// Components cannot be deleted on their own; Deleted follows the parent through the
        /// tracker.
        /// </summary>
        public override void SetDeleted()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IOrderItemModel

        public override IReadOnlyList<IOrderItemModel> Children
        {
            get {
                return children;
            }
        }

        /// <summary>
        /// Reported as true even when Children is empty at the moment.
        /// </summary>
        public override bool HasChildren => true;
        public override bool IncludeInLinearList => true;
        public ReadOnlyObservableCollection<IOrderItemComponentModifierModel> Modifiers { get; }
        public bool IsPrimary { get; }

        /// <summary>
        /// Pushes this model's current Order to every child model of both kinds so they resolve
        /// prices and discounts against the same order.
        /// </summary>
        protected override void OrderChanged(IOrderModel previousOrder, IOrderModel currentOrder)
        {
            foreach (var modifier in modifiersInternal) {
                modifier.Order = Order;
            }
            foreach (var modifier in zeroAmountModifiers) {
                modifier.Order = Order;
            }
        }

        private void OnAmountChanged()
        {
            UpdateSalePrice();
        }

        /// <summary>
        /// Writes the price-list id to the parent's primary or secondary component, chosen by
        /// IsPrimary; the displayed prices change only when UpdateSalePrice runs later.
        /// </summary>
        public override void SetPriceListDocumentId(Guid? priceListDocumentId)
        {
            if (IsPrimary) {
                Parent.CompoundOrderItem.PrimaryComponent.PriceListDocumentId = priceListDocumentId;
            } else {
                Parent.CompoundOrderItem.SecondaryComponent.PriceListDocumentId = priceListDocumentId;
            }
        }

        /// <summary>
        /// Returns without changes once disposed or while the order builder has no items. The
        /// explicit prices argument takes precedence over the order's current prices, and the same
        /// prices are passed to every modifier so that the row and its children agree.
        /// </summary>
        public override void UpdateSalePrice(IOrderPrices orderPrices = null)
        {
            if (IsDisposed) {
                return;
            }
            if (Order.Builder.Items.Count == 0) {
                return;
            }
            IOrderPrices prices = orderPrices ?? Order.OrderPrices;

            Price = prices[CompoundItemComponent].Cost;
            PriceWithChildren = prices[CompoundItemComponent].Cost + CompoundItemComponent.Modifiers.Sum(m => prices[m].Cost);
            PriceListDocumentName = Services.PriceList.GetPriceListDocument(CompoundItemComponent.PriceListDocumentId)?.Name;
            modifiersInternal.ForEach(m => m.UpdateSalePrice(prices));
        }

        #endregion

        /// <summary>
        /// Reconciles models with entries by Id: first it removes and disposes models whose Id has
        /// no entry, then it updates the models it has and creates models for new Ids.
        /// </summary>
        private void SetModifiers([NotNull] ICollection<IChoiceBindingEntry> choiceBindingEntries,
                                  [NotNull] IOrderPrices orderPrices) {
            #region Update existing
            // The left outer join leaves Second empty for models with no matching entry; ToList
            // materializes the list before the loop removes items from the source.
            foreach (var modifier in Modifiers.LeftOuterJoin(choiceBindingEntries, m => m.Id, cbe => cbe.Id)
                .Where(p => p.Second.IsEmpty)
                .Select(p => p.First)
                .ToList()) {
                modifiersInternal.Remove(modifier);
                modifier.Dispose();
            }

            // Ids of the remaining models must be unique, because ToDictionary throws on a
            // duplicate key.
            var currentModifiersById =
                Modifiers.ToDictionary(m => m.Id);
            foreach (var newModifier in choiceBindingEntries) {
                IOrderItemComponentModifierModel currentModifier;
                if (currentModifiersById.TryGetValue(newModifier.Id, out currentModifier)) {
                    currentModifier.Update(newModifier, orderPrices);
                } else {
                    modifiersInternal.Add(new OrderItemComponentModifierModel(
                        newModifier.Id,
                        Order,
                        this,
                        newModifier,
                        orderPrices)
                    );
                }
            }
            #endregion
        }

        /// <summary>
        /// Recomputes the set of placeholders: for each fixed splittable group of the parent item,
        /// it expects a child binding whose default amount for this component is above zero, that
        /// is hidden at that amount and that has no real modifier. Missing placeholders are added
        /// and unexpected ones are removed, with bindings used as keys.
        /// </summary>
        private void SetZeroAmountModifiers() {
            // Получаем все уже созданные модификаторы нулевой суммы
            var currentZeroAmountModifiers = zeroAmountModifiers.ToDictionary(m => m.ChoiceBinding);

            // Bindings already shown by a real modifier get no placeholder.
            var choiceBindingsOfRealModifiers = modifiersInternal.Select(m => m.ChildBinding).ToHashSet();

            // Получаем все модификаторы нулевой суммы, которые должны быть
            var expectedZeroAmountModifiers = 
                Parent.CompoundOrderItem.FixedSplittableGroupModifiers.ToDictionary(g => g, g => g.ChildBindings)
                .SelectMany(groupWithChildBindings => groupWithChildBindings.Value.Where(cb => 
                        cb.GetDefaultAmount(CompoundItemComponent, groupWithChildBindings.Key.ProductGroup) > 0 && 
                        cb.HideIfDefaultAmount && 
                        !choiceBindingsOfRealModifiers.Contains(cb))
                        .Select(cb => Tuples.Pair(groupWithChildBindings.Key.ProductGroup, cb)))
                .ToDictionary(pair => pair.Second, pair => pair.First);

            // Добавляем недостающие модификаторы нулевой суммы
            foreach (var newZeroAmountModifier in expectedZeroAmountModifiers.Where(kvp => !currentZeroAmountModifiers.Keys.Contains(kvp.Key)))
            {
                // создаём такие модификаторы с новым id
                // если создавать с одинаковыми id, то будет крашиться кухонный принтер при печати в заказ
                zeroAmountModifiers.Add(new OrderItemZeroAmountComponentModifierModel(Guid.NewGuid(), Order, this, newZeroAmountModifier.Key, newZeroAmountModifier.Value, State));
            }

            // Удаляем лишние модификаторы нулевой суммы
            foreach (var zeroAmountModifier in currentZeroAmountModifiers.Values.Where(x => !expectedZeroAmountModifiers.ContainsKey(x.ChoiceBinding)))
            {
                // The loop enumerates the dictionary built at the start rather than
                // zeroAmountModifiers, so removing from the collection inside the loop does not
                // disturb the enumeration.
                zeroAmountModifiers.Remove(zeroAmountModifier);
                zeroAmountModifier.Dispose();
            }
        }

        /// <summary>
        /// Collects allergen groups for the component dish together with the dishes of the parent's
        /// modifiers and of this component's modifiers.
        /// </summary>
        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups() {
            var productId = CompoundItemComponent.Dish.Id;
            var productGroupIds = Parent.Modifiers.Select(m => m.ChoiceBindingEntry.Dish.Id);
            var modifierProductGroupIds = this.Modifiers.Select(m => m.ChoiceBindingEntry.Dish.Id);
            // StartWith puts the component dish first and Distinct drops it if a modifier uses the
            // same dish. For example, component A with modifiers A and B gives [A, B].
            var allProductIds = productGroupIds.Union(modifierProductGroupIds).StartWith(productId).Distinct().ToArray();

            return Services.AllergenGroup.GetAllergenGroupsForProducts(allProductIds);
        }

        /// <summary>
        /// The price line always comes first; each further line is added only when it applies. For
        /// example, with no price list, no discounts, no modifiers and course 1, the result is the
        /// price line alone.
        /// </summary>
        public string GetTooltipMessage() {
            var sb = new StringBuilder().AppendFormat(OrderScreenLocalResources.PriceFormat,
                new DecimalToMoneyConverter().Convert(Price, typeof (string), null, CultureInfo.CurrentCulture));
            if (PriceListDocumentName != null) {
                sb.Append(Environment.NewLine);
                sb.Append(PriceListDocumentName);
            }
            if (SelectivelyAppliedDiscounts != null) {
                sb.Append(Environment.NewLine);
                sb.Append(SelectivelyAppliedDiscounts);
            }
            // Counts all modifiers, including those hidden from Children by the pay-free filter.
            if (Modifiers.Count > 0) {
                sb.Append(Environment.NewLine);
                sb.AppendFormat(OrderScreenLocalResources.PriceWithModifiersFormat,
                    new DecimalToMoneyConverter().Convert(PriceWithChildren, typeof(string), null, CultureInfo.CurrentCulture));
            }
            // Course 1 is treated as the default and is not shown.
            if (this.GetCourse() != 1) {
                sb.Append(Environment.NewLine);
                sb.AppendFormat(OrderScreenLocalResources.CourseFormat, this.GetCourse());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Exposes the component's dish as the product.
        /// </summary>
        public IProduct Product =>  CompoundItemComponent.Dish;
        #region private methods

        /// <summary>
        /// Static callback registered with AmountProperty; it forwards the change to the instance.
        /// </summary>
        private static void AmountChanged_UpdateCache(
            OrderItemComponentModel self, DpChangedEventArgs<decimal> e)
        {
            self.OnAmountChanged();
        }

        #endregion

        #region wrapping properties

        /// <summary>
        /// Read-only override backed by the value set once in the constructor.
        /// </summary>
        public override string Name
        {
            get { return (string)GetValue(NameProperty); }
        }

        public decimal Amount
        {
            get { return (decimal)GetValue(AmountProperty); }
            private set { SetValue(AmountPropertyKey, value); }
        }

        public decimal Price
        {
            get { return (decimal)GetValue(PriceProperty); }
            private set { SetValue(PricePropertyKey, value); }
        }

        public decimal PriceWithChildren
        {
            get { return (decimal)GetValue(PriceWithChildrenProperty); }
            private set { SetValue(PriceWithChildrenPropertyKey, value); }
        }

        public string PriceListDocumentName
        {
            get { return (string)GetValue(PriceListDocumentNameProperty); }
            private set { SetValue(PriceListDocumentNamePropertyKey, value); }
        }

        public OrderProductState State
        {
            get { return (OrderProductState) GetValue(StateProperty); }
            private set { SetValue(StatePropertyKey, value); }
        }

        public string SelectivelyAppliedDiscounts
        {
            get { return (string)GetValue(SelectivelyAppliedDiscountsProperty); }
        }

        public bool ShowPriceBorder
        {
            get { return (bool) GetValue(ShowPriceBorderProperty); }
        }

        public IOrderItemCompoundModel Parent
        {
            get { return (IOrderItemCompoundModel)GetValue(ParentProperty); }
            private set { SetValue(ParentPropertyKey, value); }
        }

        /// <summary>
        /// Writable property; the constructor and the modifier handler keep it current.
        /// </summary>
        public bool HasAllergenGroups
        {
            get { return (bool)GetValue(HasAllergenGroupsProperty); }
            set { SetValue(HasAllergenGroupsProperty, value); }
        }

        #endregion

        /// <summary>
        /// Orders Children by an integer rank whose source depends on whether the two items share a
        /// ProductGroup.
        /// </summary>
        private sealed class ComponentChildrenComparer : IComparer<IOrderItemCompoundModifierViewModel>
        {
            public int Compare(IOrderItemCompoundModifierViewModel x, IOrderItemCompoundModifierViewModel y) {
                // Within one level a regular modifier uses OrderRank and a placeholder uses its
                // binding's Rank. Across levels both use the rank of their group among the parent
                // item's fixed splittable group modifiers.
                Func<IOrderItemCompoundModifierViewModel, bool, int> getModifierSortKey = (item, isCurrentLevel) => {
                    if (item is IOrderItemComponentModifierModel regularModifier) {
                        if (!isCurrentLevel) {
                            return regularModifier.GetCompoundModifierRank(regularModifier.Parent.Parent.CompoundOrderItem.FixedSplittableGroupModifiers);
                        }
                        return regularModifier.OrderRank;
                    }
                    if (item is IOrderItemZeroAmountComponentModifierModel zeroAmountModifier) {
                        if (!isCurrentLevel) {
                            return Services.Orders.GetGroupChoiceBindingRank(
                                zeroAmountModifier.ProductGroup,
                                zeroAmountModifier.Parent.Parent.CompoundOrderItem.FixedSplittableGroupModifiers);
                        }
                        return zeroAmountModifier.ChoiceBinding.Rank;
                    }
                    // Any other item is cast to IOrderItemZeroAmountModifierModel and ranked by
                    // its binding.
                    return ((IOrderItemZeroAmountModifierModel)item).ChoiceBinding.Rank;
                };

                // The same flag is used for both keys, so the two sides are always ranked on one
                // scale. For example, OrderRanks 2 and 5 in one group put the first item ahead.
                var isCurrentLevel = x.ProductGroup == y.ProductGroup;
                return getModifierSortKey(x, isCurrentLevel).CompareTo(getModifierSortKey(y, isCurrentLevel));
            }
        }
    }
}
