/*
 * Keeps a live index of which products belong to which product group and answers catalog questions
 * about products for order taking. A subscription to product entity change events feeds the index:
 * each create, update or remove moves the product between per-group lists, and the previous group
 * is remembered per product id. Group choice validation and child binding lookups read that index
 * through GetChildProducts, so Init must run before they can see any children. The remaining
 * checks combine price list answers, department visibility, stop list state, combo definitions and
 * configuration to decide whether a product can be shown, selected, used as a modifier or assigned
 * a fiscal section and course.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using OrderSchedules = Brarovo.CashServer.Services.Data.Orders;
using BusinessData = Brarovo.Data;
using CashServerData = Brarovo.CashServer.Data;
using PriceList = Brarovo.CashServer.Services.Data.PriceList;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Product service.
    /// </summary>
    internal sealed class ProductService : ServiceBase, IProductService
    {
        /// <summary>
        /// Course number returned whenever a dish's own default course cannot or should not be
        /// used.
        /// </summary>
        private const int FirstCourse = 1;

        /// <summary>
        /// Records the group each product was last filed under, keyed by product id. An update or
        /// removal needs it because the incoming entity already carries its new parent, so the old
        /// list can only be found here.
        /// </summary>
        private readonly Dictionary<Guid, CashServerData.ProductGroup> groupOfModifier = new Dictionary<Guid, CashServerData.ProductGroup>(GuidComparer.Default);

        /// <summary>
        /// Per-group child product lists, keyed by group identity through the entity comparer. The
        /// dictionary is guarded by locking on itself, and each list has its own lock.
        /// </summary>
        private readonly Dictionary<IProductGroup, ConcurrentListWrapper<IProduct>> childProducts = new Dictionary<IProductGroup, ConcurrentListWrapper<IProduct>>(EntityEqualityComparer<IProductGroup>.Default);

        /// <summary>
        /// Set by Init; disposing it stops the index from following product changes.
        /// </summary>
        private IDisposable subscription;

        public ProductService(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {

        }

        public void Init()
        {
            // Until this runs, the child product index stays empty and GetChildProducts returns an
            // empty collection for every group.
            subscription = Data.ServerEntityChanged<CashServerData.Product>.Observable.Subscribe(OnProductChanged);
        }

        public void Dispose()
        {
            // Does nothing if Init was never called.
            subscription?.Dispose();
        }

        private void OnProductChanged(EntityChangedEventArgs<CashServerData.Product> e)
        {
            var product = e.Entity;
            var productId = product.Id;

            // Null when the product has no parent or its parent is not a ProductGroup; the add and
            // remove helpers then skip it, so such products appear in no child list.
            var group = product.Parent as CashServerData.ProductGroup;
            switch (e.EventType)
            {
                case EntityEventType.Created:
                    // A second Created event for the same id logs a warning and replaces the
                    // recorded group; the product is then added to that group's list again.
                    if (groupOfModifier.ContainsKey(productId))
                    {
                        Log.Warn($"Product '{productId}' has already been added groupOfModifier will be overwritten");
                    }
                    groupOfModifier[productId] = group;
                    TryAddToParent(product, group);
                    break;
                case EntityEventType.Updated:
                    CashServerData.ProductGroup oldGroup;
                    // An id never seen before gives a null old group, which makes the removal
                    // below a no-op.
                    oldGroup = groupOfModifier.TryGetValue(productId, out var groupFromDics) ? groupFromDics : null;
                    groupOfModifier[productId] = group;
                    // Lists are touched only when the parent actually changed; an update within
                    // the same group leaves the list entry as it is.
                    if (group != oldGroup)
                    {
                        TryRemoveFromParent(product, oldGroup);
                        TryAddToParent(product, group);
                    }
                    break;
                case EntityEventType.Removed:
                    // Removal for an untracked id is ignored, since there is no recorded group
                    // whose list could hold it.
                    if (groupOfModifier.TryGetValue(productId, out var oldProductGroup))
                    {
                        groupOfModifier.Remove(productId);
                        TryRemoveFromParent(product, oldProductGroup);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(e));
            }
        }

        /// <summary>
        /// Appends the product to the parent's list, creating the list on the group's first child.
        /// A null parent is skipped.
        /// </summary>
        private void TryAddToParent([NotNull] IProduct product, IProductGroup parent)
        {
            if (parent == null)
            {
                return;
            }
            // The outer lock protects the dictionary lookup and insertion; the list's own lock
            // protects the add itself.
            lock (childProducts)
            {
                childProducts.GetOrAdd(parent, _ => new ConcurrentListWrapper<IProduct>()).Add(product);
            }
        }

        /// <summary>
        /// Drops the product from the parent's list if that list exists. An emptied list stays in
        /// the dictionary.
        /// </summary>
        private void TryRemoveFromParent(IProduct product, IProductGroup parent)
        {
            if (parent == null)
            {
                return;
            }
            lock (childProducts)
            {
                if (childProducts.TryGetValue(parent, out var list))
                {
                    list.Remove(product);
                }
            }
        }

        /// <summary>
        /// Returns a snapshot of the group's children without copying: Publish marks the list so
        /// the next add or remove copies it instead of changing what the caller holds. Unknown
        /// groups yield an empty array; a null group throws.
        /// </summary>
        public IReadOnlyCollection<IProduct> GetChildProducts(IProductGroup parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }
            lock (childProducts)
            {
                if (childProducts.TryGetValue(parent, out var list))
                {
                    return list.Publish();
                }
            }
            return Array.Empty<IProduct>();
        }

        /// <summary>
        /// Get fiscal section number for given order item.
        /// If cooking place type isn't mapped to any fiscal section returns 1.
        /// </summary>
        /// <param name="orderEntry"></param>
        /// <param name="parentOrderItem"></param>
        public int GetFiscalSectionNumber(OrderSchedules.IDishOrderEntry orderEntry, OrderSchedules.IRootOrderItem parentOrderItem)
        {
            if (orderEntry == null)
            {
                throw new ArgumentNullException(nameof(orderEntry));
            }
            if (parentOrderItem == null)
            {
                throw new ArgumentNullException(nameof(parentOrderItem));
            }
            // A choice binding entry that is not cooked together with the main dish uses its own
            // cooking place type; every other entry inherits the type of its root order item.
            var cookingPlaceType = orderEntry is OrderSchedules.IChoiceBindingEntry choiceBindingEntry && !choiceBindingEntry.GetCookWithMainDish() ? choiceBindingEntry.GetCookingPlaceType() : parentOrderItem.CookingPlaceType;
            // Looks the cooking place type up in the current group's map, falling back to section
            // 1 when it is absent.
            return Services.Config.Group.Current.FiscalSectionMap.GetOrDefault(cookingPlaceType, 1);
        }

        /// <summary>
        /// A product's modifier schema scale, when it has a schema, takes precedence over the
        /// product's own scale.
        /// </summary>
        public IProductScale GetProductScale(IProduct product)
        {
            var modifierSchema = product.ModifierSchema;
            return modifierSchema == null ? product.Scale : modifierSchema.Scale;
        }

        public bool IsVisibleInCurrentDepartment(IProductTreeEntity productTreeEntity)
        {
            if (productTreeEntity == null)
            {
                throw new ArgumentNullException(nameof(productTreeEntity));
            }
            // Walks up to the outermost group. A group starts from itself, anything else from its
            // parent; for product P in group B under root group A, the loop visits B then A and
            // stops with A.
            IProductGroup topParent = null;
            var parent = productTreeEntity as IProductGroup ?? productTreeEntity.Parent;
            while (parent != null)
            {
                topParent = parent;
                parent = topParent.Parent;
            }
            var topProductGroup = (CashServerData.ProductGroup)topParent;
            // An entity with no group above it, such as a root-level product, counts as visible.
            if (topProductGroup == null)
            {
                return true;
            }
            var visible = topProductGroup.IsVisibleInCurrentDepartment;
            // The flag is only read on the top group, so a missing value there cannot be defaulted
            // and is reported as an error instead.
            if (visible == null)
            {
                throw new InvalidOperationException(
                    $"Cannot determine visibility of “{productTreeEntity.Name}” ({productTreeEntity.Id}): its top parent group “{topProductGroup.Name}” ({topProductGroup.Id}) hasn't visibility flag.");
            }
            return visible.GetValueOrDefault();
        }

        public bool IsIncludedInSectionMenu(IProduct product,
            [NotNull] IRestaurantSection restaurantSection,
            IClientPriceCategory priceCategory,
            Guid? priceListDocumentId,
            DateTime? pricingTime)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // Delegates the section menu decision entirely to the price list service after the
            // null checks.
            return Services.PriceList.GetIncludedInMenu(product, restaurantSection, priceCategory, priceListDocumentId, pricingTime);
        }

        /// <summary>
        /// Показывать ли продукт в стоп-листе.
        /// </summary>
        /// <param name="product">Продукт для кнопки или модификатора.</param>
        /// <param name="priceCategories">Клиентские категории, которые могут входить в состав комбо.</param>
        public bool IsIncludedInStopListMenu(IProduct product, IEnumerable<IClientPriceCategory> priceCategories = null)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            // A modifier that is not in the menu by default is never shown, whatever the price
            // list or combos say.
            if (product.Type == BusinessData.ProductType.MODIFIER && !product.IsIncludedInMenuDefault)
            {
                return false;
            }
            // An explicit true from the price list wins at once; false or null still lets combo
            // membership include the product.
            bool? includedInMenu = Services.PriceList.GetIncludedInMenu(product, priceCategories);
            if (includedInMenu.GetValueOrDefault())
            {
                return true;
            }
            if (IsProductInAnyCombo(product, priceCategories))
            {
                return true;
            }
            // Reached only when the price list did not say true and no combo includes it: an
            // explicit false excludes the product, and null falls back to its default flag.
            return includedInMenu ?? product.IsIncludedInMenuDefault;
        }

        /// <summary>
        /// Входит ли продукт в состав комбо.
        /// </summary>
        /// <param name="product">Продукт для чека.</param>
        /// <param name="priceCategories">Клиентские категории, которые могут входить в состав комбо.</param>
        private static bool IsProductInAnyCombo(IProduct product, IEnumerable<IClientPriceCategory> priceCategories = null)
        {
            // Scans every non-deleted combo, step, combo size, item size and price category, so
            // the number of price list lookups grows with the product of those counts; it stops at
            // the first true.
            var combos = Services.ServerEntities.GetAllNotDeleted<IComboDefinition>();
            var defaultSize = product.GetDefaultOrFirstAvailableProductSize();
            foreach (var comboDefinition in combos)
            {
                foreach (var comboStep in comboDefinition.Steps)
                {
                    var item = comboStep.Items.FirstOrDefault(i => i.Product.Id == product.Id);
                    if (item == null)
                    {
                        continue;
                    }
                    // Combo sizes come from the combo itself, else from its scale with no sizes
                    // disabled; when neither gives any, a single null size stands for the unsized
                    // combo.
                    var comboSizes = (comboDefinition.Sizes?.Count > 0) ?
                        comboDefinition.Sizes : comboDefinition.Scale?.GetAvailableSizes(Array.Empty<IProductSize>());
                    if (!(comboSizes?.Count > 0))
                    {
                        comboSizes = new[] { (IProductSize)null };
                    }
                    foreach (var comboSize in comboSizes)
                    {
                        var itemSizesToCheck = new List<IProductSize>();
                        // Sizes the item lists for this combo size are checked as given; otherwise
                        // both the product's default size and the unsized key are tried.
                        if (item.Sizes != null && comboSize != null && item.Sizes.TryGetValue(comboSize, out var itemSizes) && itemSizes.Count > 0)
                        {
                            itemSizesToCheck.AddRange(itemSizes);
                        }
                        else
                        {
                            itemSizesToCheck.Add(defaultSize);
                            itemSizesToCheck.Add(null);
                        }
                        // Distinct collapses the two fallback entries into one when the default
                        // size is itself null.
                        foreach (var itemSize in itemSizesToCheck.Distinct())
                        {
                            // Keyed by product, item size, step and combo size, so the same
                            // product can be included in one combo size and not in another.
                            var comboStepItemKey = new PriceList.PriceListItemKey(product, itemSize, comboStep.Id, comboSize?.Id);
                            // The lookup without a price category is tried first;
                            // category-specific entries are only consulted when categories were
                            // passed.
                            if (Services.PriceList.GetComboItemIncludedInMenu(comboStepItemKey) == true)
                            {
                                return true;
                            }
                            if (priceCategories != null)
                            {
                                foreach (var priceCategory in priceCategories)
                                {
                                    if (Services.PriceList.GetComboItemIncludedInMenu(comboStepItemKey, priceCategory) == true)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        public bool IsValid(
            ISimpleChoiceBinding simpleChoiceBinding,
            IProductSize productSize,
            IClientPriceCategory priceCategory,
            [CanBeNull] PriceList.IPriceListDocument selectedPriceListDocumentBySchedule,
            bool useBasePriceListDocument)
        {
            if (simpleChoiceBinding == null)
            {
                throw new ArgumentNullException(nameof(simpleChoiceBinding));
            }
            // A binding whose maximum is zero or negative can never contribute an item, so it is
            // invalid without consulting the price list.
            if (simpleChoiceBinding.MaximumAmount <= 0)
            {
                return false;
            }
            // Resolves which price list document applies to this product and size before asking
            // whether it is included in the menu.
            var priceListDocumentId = Services.PriceList.GetSelectedForOrderPriceListDocumentId(simpleChoiceBinding.Product, productSize, selectedPriceListDocumentBySchedule, useBasePriceListDocument);
            return CanBeUsedAsModifier(simpleChoiceBinding.Product, productSize, priceCategory, priceListDocumentId);
        }

        public bool IsValid(
            IGroupChoiceBinding groupChoiceBinding,
            IProductSize productSize,
            IClientPriceCategory priceCategory,
            [CanBeNull] PriceList.IPriceListDocument selectedPriceListDocumentBySchedule,
            bool useBasePriceListDocument)
        {
            if (groupChoiceBinding == null)
            {
                throw new ArgumentNullException(nameof(groupChoiceBinding));
            }
            // Choice bindings pointing at a deleted group are invalid, whatever their amounts.
            if (groupChoiceBinding.ProductGroup.Deleted)
            {
                return false;
            }
            if (groupChoiceBinding.MaximumAmount <= 0)
            {
                return false;
            }
            // Valid when at least one usable modifier in the group can still be chosen. Each
            // product takes its own restricted maximum if a child binding exists, else the group's
            // maximum. Example: group maximum 3, product X restricted to 0, product Y
            // unrestricted: X yields 0, Y yields 3, so the binding is valid; with only X it is
            // not.
            return GetChildProducts(groupChoiceBinding.ProductGroup)
                .Select(product => new
                {
                    product,
                    selectedPriceListDocumentId = Services.PriceList.GetSelectedForOrderPriceListDocumentId(product, productSize, selectedPriceListDocumentBySchedule, useBasePriceListDocument),
                })
                .Where(a => CanBeUsedAsChildModifier(a.product, productSize, priceCategory, a.selectedPriceListDocumentId))
                .GroupJoin(
                    groupChoiceBinding.ChildBindingsWithAmountRestrictions,
                    a => a.product,
                    childBinding => childBinding.Product,
                    (a, childBindings) => new { a, childBindings })
                .SelectMany(
                    a => a.childBindings.DefaultIfEmpty(),
                    (a, childBinding) => childBinding == null ? groupChoiceBinding.MaximumAmount : childBinding.MaximumAmount)
                .Any(amount => amount > 0);
        }

        /// <summary>
        /// Uses the same filtering and left join as the group IsValid overload, so a binding that
        /// passes there yields at least one child here; changes to one pipeline need the same
        /// change in the other.
        /// </summary>
        public IReadOnlyCollection<IChildChoiceBinding> GetChildBindings(
            IGroupChoiceBinding groupChoiceBinding,
            IProductSize productSize,
            IClientPriceCategory priceCategory,
            [CanBeNull] PriceList.IPriceListDocument selectedPriceListDocumentBySchedule,
            bool useBasePriceListDocument)
        {
            if (groupChoiceBinding == null)
            {
                throw new ArgumentNullException(nameof(groupChoiceBinding));
            }
            return GetChildProducts(groupChoiceBinding.ProductGroup)
                .Select(product => new
                {
                    product,
                    selectedPriceListDocumentId = Services.PriceList.GetSelectedForOrderPriceListDocumentId(product, productSize, selectedPriceListDocumentBySchedule, useBasePriceListDocument),
                })
                .Where(a => CanBeUsedAsChildModifier(a.product, productSize, priceCategory, a.selectedPriceListDocumentId))
                .GroupJoin(
                    groupChoiceBinding.ChildBindingsWithAmountRestrictions,
                    a => a.product,
                    childBinding => childBinding.Product,
                    (a, childBindings) => new { a, childBindings })
                .SelectMany(
                    a => a.childBindings.DefaultIfEmpty(),
                    (a, childBinding) => childBinding ?? new CashServerData.ChildChoiceBinding(a.a.product, 0, groupChoiceBinding.MaximumAmount, 0, 0, false))
                .Where(childBinding => childBinding.MaximumAmount > 0)
                .ToList();
        }

        /// <summary>
        /// Narrows CanBeUsedAsModifier to products of type MODIFIER, which is what group children
        /// must be.
        /// </summary>
        private static bool CanBeUsedAsChildModifier(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, Guid? priceListDocumentId)
        {
            return CanBeUsedAsModifier(product, productSize, priceCategory, priceListDocumentId) &&
                product.Type == BusinessData.ProductType.MODIFIER;
        }

        private static bool CanBeUsedAsModifier(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, Guid? priceListDocumentId)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (product.Deleted)
            {
                return false;
            }
            // When the price list has no opinion for this product, size and category, the product
            // is treated as included.
            return Services.PriceList.GetIncludedInMenuByPriceList(product, productSize, priceCategory, priceListDocumentId) ?? true;
        }

        public bool IsAvailableForSelectionInOrder(IProduct product, IRestaurantSection restaurantSection, IClientPriceCategory selectedPriceCategory,
            Guid? priceListId, bool isFastFoodOrder)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // The basic checks (deleted, department visibility, type) run before the
            // order-specific ones.
            if (!IsAvailableForSelectionCore(product))
            {
                return false;
            }
            // Time-paid service products cannot be picked in fast food, either when the whole
            // server runs the fast food routine or when this order is a fast food one.
            if (product.Type == BusinessData.ProductType.SERVICE && product.IsTimePayProduct &&
                (Services.Config.Routine == Core.CashServerRoutine.FastFood || isFastFoodOrder))
            {
                return false;
            }
            if (product.Type == BusinessData.ProductType.PETROL)
            {
                return false;
            }
            // These two predefined rounding products are excluded from manual selection.
            if (product.Id == BusinessData.PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == BusinessData.PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
            {
                return false;
            }
            // A product with no cooking place type cannot be selected.
            if (product.CookingPlaceType == null)
            {
                return false;
            }
            var currentSession = Services.CurrentUser.ActiveSession;
            var currentUser = currentSession?.User;
            // Stop list hiding applies only with an active user who lacks the permission to sell
            // stopped items, and only while the front group setting hides out-of-stock items.
            if (currentUser != null)
            {
                if (!currentUser.Allowed(BusinessData.Permission.CAN_SELL_STOP_LIST) &&
                    Services.FrontEntities.GetSingleton<CashServerData.Entities.FrontGroupSettings>().HideOutOfStockItemsFromPos &&
                    ServiceFactory.Instance.StopList.IsInStopList(product))
                {
                    var scale = product.Scale ?? product.ModifierSchema?.Scale;
                    if (scale == null)
                    {
                        return false;
                    }
                    // Hidden only when every available size is stopped for a quantity of one. An
                    // empty size list also hides the product, since All over no sizes is true.
                    if (scale.GetAvailableSizes(product.DisabledSizes).ToList().All(
                        size => ServiceFactory.Instance.StopList.IsInStopList(product, size, decimal.One)))
                    {
                        return false;
                    }
                }
            }
            // Selection is finally decided by the section menu with the chosen price category and
            // price list, and no pricing time.
            return IsIncludedInSectionMenu(product, restaurantSection, selectedPriceCategory, priceListId, null);
        }

        public bool IsAvailableForSelectionCore(IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (product.Deleted)
            {
                return false;
            }
            if (!product.IsVisibleForCurrentDepartment())
            {
                return false;
            }
            // Rate and outer products are never selectable, even when visible and not deleted.
            return product.Type.NotIn(BusinessData.ProductType.RATE, BusinessData.ProductType.OUTER);
        }

        public int GetDefaultCourseFor(IProduct dish, OrderSchedules.IBaseOrder order)
        {
            if (dish == null)
            {
                throw new ArgumentNullException(nameof(dish));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // Delivery, fast food and sections that hide courses all use the first course
            // regardless of the dish.
            if (order is IDeliveryOrder)
            {
                return FirstCourse;
            }
            if (Services.Config.Routine == Core.CashServerRoutine.FastFood || order.IsFastFoodOrder())
            {
                return FirstCourse;
            }
            if (!order.RestaurantSection.ShowCourses)
            {
                return FirstCourse;
            }
            // A missing default course or one above the configured maximum falls back to the first
            // course. Example: with a maximum of 4, a dish defaulting to course 5 gets course 1,
            // while course 3 is kept.
            if (!dish.DefaultCourse.HasValue || dish.DefaultCourse.Value > Services.Config.Group.Current.MaxCourseNumber)
            {
                return FirstCourse;
            }
            return dish.DefaultCourse.Value;
        }

        /// <summary>
        /// Copy-on-write list. Publish hands out the current list and marks it; the next Add or
        /// Remove builds a fresh list, so snapshots already handed out never change underneath
        /// their readers.
        /// </summary>
        private sealed class ConcurrentListWrapper<T>
        {
            private readonly object syncObj = new object();

            private List<T> innerList = new List<T>();

            private volatile bool innerListPublished;

            public void Add(T item)
            {
                lock (syncObj)
                {
                    if (innerListPublished)
                    {
                        // The published list is left untouched for its readers; the copy plus the
                        // new item becomes the working list and is private again until the next
                        // Publish.
                        innerList = new List<T>(innerList) { item };
                        innerListPublished = false;
                    }
                    else
                    {
                        innerList.Add(item);
                    }

                }
            }

            public void Remove(T item)
            {
                lock (syncObj)
                {
                    if (innerListPublished)
                    {
                        // Builds the new working list from every item not equal to the removed
                        // one, again leaving the published list unchanged.
                        innerList = new List<T>(innerList.Where(x => !x.Equals(item)));
                        innerListPublished = false;
                    }
                    else
                    {
                        // Unpublished lists are modified in place because no reader holds them.
                        innerList.Remove(item);
                    }
                }
            }

            public IReadOnlyList<T> Publish()
            {
                lock (syncObj)
                {
                    // Repeated Publish calls without changes return the same instance, so no copy
                    // is made until something changes.
                    innerListPublished = true;
                    return innerList;
                }
            }
        }
    }
}
