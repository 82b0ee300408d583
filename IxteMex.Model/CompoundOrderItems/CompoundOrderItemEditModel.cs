/*
 * Backs the editing of one compound order item, a dish with a primary component and an optional
 * secondary one. The constructor fixes the pricing context, the list of interchangeable products
 * and the sizes of the product's scale, and it builds the primary component model. Each Update
 * call prices the item, formats its amount and price text, refreshes both component models and
 * rebuilds the common modifier groups; the size-aware overload also rebuilds the size choices.
 * When combo group restrictions are given, they supply forbidden modifiers and per-size
 * surcharges; when they are null, nothing is forbidden and no surcharge is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Localization.Resources;
using IxteMex.Model.Products;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Model.CompoundOrderItems
{
    internal sealed class CompoundOrderItemEditModel : ModelBase<CompoundOrderItemEditModel>, ICompoundOrderItemEditModel
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="orderItem">Позиция сложного блюда.</param>
        /// <param name="productChecker">Функция проверки допустимости блюда в позиции.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="comboGroupResrictions">Ограничения, введенные комбо-группами, в которых состоит позиция.</param>
        public CompoundOrderItemEditModel(ICompoundOrderItemBuilder orderItem, Func<IProductTreeNodeModel, bool> productChecker, IBaseOrder order, ComboGroupResrictions comboGroupResrictions)
        {
            // Only the builder and order are checked here; a null comboGroupResrictions is allowed
            // and means the item is not part of a combo.
            if (orderItem == null) throw new ArgumentNullException(nameof(orderItem));
            if (order == null) throw new ArgumentNullException(nameof(order));

            Builder = orderItem;
            PriceCategory = order.GetPriceCategory();
            this.order = order;

            this.comboGroupResrictions = comboGroupResrictions;

            // The scale comes from the item's size when it has one, otherwise from its modifier
            // schema; it may still be null, and then the scale sizes below stay null.
            ProductScale = orderItem.ProductSize?.Scale ?? orderItem.ModifierSchema.Scale;
            CanSplit = orderItem.ModifierSchema.IsSplittable;
            IsReadOnly = orderItem.PrintTime.HasValue;
            // Candidate products are those whose base product has the same modifier schema as the
            // item and that the checker accepts, sorted by name; the list is built once here and
            // shared by both component models.
            candidateProducts = ModelFactory.AllProducts.GetAllProducts().Where(product => product.BaseProduct.ModifierSchema == orderItem.ModifierSchema)
                                                            .Where(product => productChecker(product))
                                                            .OrderBy(product => product.Name).ToList().AsReadOnly();
            // Let runs only for a non-null scale, collecting the non-deleted sizes of that scale
            // ordered by Index; with no scale the field stays null.
            allProductScaleSizes = ProductScale?.Let(scale => Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale).OrderBy(size => size.Index).ToList().AsReadOnly());
            // The read-only wrappers expose the private collections, so contents replaced later
            // through Set reach anything bound to these properties.
            AvailableSizes = new ReadOnlyObservableCollection<IProductSizeModel>(availableSizes);
            CommonModifierGroups = new ReadOnlyObservableCollection<ICompoundItemModifierGroupModel>(commonModifierGroups);
            // The primary component model is created once here from the item's fixed splittable
            // bindings and only updated afterwards, while the secondary one is created on demand
            // in UpdateComponents.
            primaryComponent = new CompoundItemComponentEditModel(orderItem.FixedSplittableSimpleModifiers.AsReadOnly(), orderItem.FixedSplittableGroupModifiers.AsReadOnly(), candidateProducts, ModifierLocation.Primary);
        }

        /// <summary>
        /// Вернуть построитель позиции заказа сложного блюда.
        /// </summary>
        public ICompoundOrderItemBuilder Builder { get; }

        /// <summary>
        /// Вернуть масштаб продукта.
        /// </summary>
        public IProductScale ProductScale { get; }

        /// <summary>
        /// Основная составляющая.
        /// </summary>
        public ICompoundItemComponentEditModel PrimaryComponent { get { return primaryComponent; } }

        /// <summary>
        /// Вернуть ценовую категорию.
        /// </summary>
        public IClientPriceCategory PriceCategory { get; }

        /// <summary>
        /// Вернуть<value> true</value>, если возможно разделить блюдо.
        /// </summary>
        public bool CanSplit { get; }

        /// <summary>
        /// Вернуть <value>true </value>, если позицию нельзя редактировать или удалить.
        /// </summary>
        public bool IsReadOnly { get; }

        /// <summary>
        /// Входит ли позиция в комбо группу.
        /// </summary>
        public bool IsPartOfCombo => comboGroupResrictions != null;

        /// <summary>
        /// Получить доступные размеры.
        /// </summary>
        [NotNull]
        public ReadOnlyObservableCollection<IProductSizeModel> AvailableSizes { get; }

        /// <summary>
        /// Элтменты для выбора модификаторов.
        /// </summary>
        [NotNull]
        public ReadOnlyObservableCollection<ICompoundItemModifierGroupModel> CommonModifierGroups { get; }

        /// <summary>
        /// True only when there is at least one group and the first one has items; since
        /// CreateModifierGroups yields child groups by rank and the simple group last, the first
        /// group is the lowest-ranked child group, or the simple group when there are no group
        /// bindings.
        /// </summary>
        public bool CommonGroupsCountGreaterThenZero { get { return CommonModifierGroups.Count > 0 && CommonModifierGroups[0].Items.Count > 0; } }

        /// <summary>
        /// Получить размеры продукта.
        /// </summary>
        [NotNull]
        public ReadOnlyCollection<IProductSize> AllProductScaleSizes
        {
            get
            {
                // Throws when no scale was found at construction, so callers should check
                // ProductScale first.
                if (allProductScaleSizes == null)
                    throw new InvalidOperationException();
                return allProductScaleSizes;
            }
        }

        /// <summary>
        /// Дата и время расчета цены заказа.
        /// </summary>
        public DateTime? OrderPricingTime => order.PricingTime;

        /// <summary>
        /// Обновить параметры блюда согласно настройкам заказа.
        /// </summary>
        /// <param name="orderItem">Позиция сложного блюда.</param>
        /// <param name="resetPredefinedPrice">Нужно ли сбить предопределённую цену?</param>
        /// <exception cref="ArgumentNullException">Вызывается, если parameters is <value>null</value>.</exception>
        public void Update([NotNull] ICompoundOrderItem orderItem, bool resetPredefinedPrice)
        {
            if(orderItem == null)
                throw new ArgumentNullException(nameof(orderItem));

            decimal orderItemCost;
            // With a reset, prices are computed for the builder's item ignoring predefined prices
            // and written back as PredefinedPrice on the common modifiers, on each component and
            // on its modifiers, so the builder carries current list prices; the cost is the sum of
            // those prices. Without a reset, the passed item is priced as it is.
            if(resetPredefinedPrice)
            {
                var orderItemPrices =
                    Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(Builder.AsSequence(), order);
                Builder.CommonModifiers.ForEach(modifier => modifier.PredefinedPrice = orderItemPrices[modifier].Price);
                Builder.PrimaryComponent.PredefinedPrice = orderItemPrices[Builder.PrimaryComponent].Price;
                Builder.PrimaryComponent.Modifiers.ForEach(modifier => modifier.PredefinedPrice = orderItemPrices[modifier].Price);
                if(Builder.SecondaryComponent != null)
                {
                    Builder.SecondaryComponent.PredefinedPrice = orderItemPrices[Builder.SecondaryComponent].Price;
                    Builder.SecondaryComponent.Modifiers.ForEach(modifier => modifier.PredefinedPrice = orderItemPrices[modifier].Price);
                }

                orderItemCost = orderItemPrices.GetCostSum();
            }
            else
                orderItemCost = Services.PriceList.CalculateOrderPrices(orderItem.AsSequence(), order).GetCostSum();

            // One calculator built on the total item cost is shared by the components and the
            // common modifiers, so all modifier additions are worked out against the same base.
            var costCalculator = new ModifierAdditionCostCalculator(orderItem, orderItemCost, order);

            decimal amount = orderItem.GetAmount();
            // For example, amount 1 with cost 450 shows just the cost, while amount 3 with cost
            // 450 uses the localized format with amount 3 and unit price 150.
            AmountWithPriceString = amount == 1 ? CurrencyHelper.MoneyToString(orderItemCost) : string.Format(OrderScreenLocalResources.AmountWithPriceFormat, amount, CurrencyHelper.MoneyToString(orderItemCost / amount));
            
            // Components are refreshed before the common groups; the primary component model is
            // also passed as owner to the common groups when the schema is not splittable.
            UpdateComponents(orderItem, costCalculator);
            UpdateCommonModifiers(orderItem, costCalculator);
        }

        /// <summary>
        /// Обновить параметры блюда согласно настройкам заказа и вариантам наборов модификаторов.
        /// </summary>
        /// <param name="orderItem">Позиция сложного блюда.</param>
        /// <param name="sizes">Размеры, соответствующие вариантам наборов модификаторов.</param>
        /// <param name="resetPredefinedPrice">Нужно ли сбить предопределённую цену?</param>
        /// <exception cref="ArgumentNullException">Вызывается, если parameters is <value>null</value>.</exception>
        /// <exception cref="InvalidOperationException">Вызывается, если масштаб продукта неизвестен.</exception>
        public void Update([NotNull] ICompoundOrderItem orderItem, [NotNull] IEnumerable<IProductSize> sizes, bool resetPredefinedPrice)
        {
            if(orderItem == null)
                throw new ArgumentNullException(nameof(orderItem));

            if(sizes == null)
                throw new ArgumentNullException(nameof(sizes));

            // Sizes only make sense for a known scale, so this overload requires one before doing
            // any work.
            if(ProductScale == null)
                throw new InvalidOperationException();

            // The base update runs first so that cost, components and modifier groups are current
            // before the size choices are rebuilt.
            Update(orderItem, resetPredefinedPrice);

            IDictionary<IProductSize, decimal?> sizeAdditions;
            // In a combo, each size gets the extra cost the restrictions give for the primary
            // dish, the secondary dish or null, and that size; otherwise each size gets a null
            // addition. ToDictionary throws if the same size appears twice.
            if(comboGroupResrictions != null)
                sizeAdditions = sizes.ToDictionary(s => s, s => comboGroupResrictions.GetAdditionalCostForCompoundProductWithSize(orderItem.PrimaryComponent.Dish, orderItem.SecondaryComponent?.Dish, s));
            else
                sizeAdditions = sizes.ToDictionary(s => s, s => new decimal?());
            // Set replaces the whole list of size models, so models from the previous update are
            // dropped.
            availableSizes.Set(sizeAdditions.Select(p => new ProductSizeModel(p.Key, p.Value)));
            // SingleOrDefault yields null when the item's size is not among the choices and throws
            // if more than one model matches it.
            SelectedSize = availableSizes.SingleOrDefault(m => m.BaseSize.Equals(orderItem.ProductSize));
        }

        /// <summary>
        /// Если передается сложное блюдо с двумя составляющими, то добавляем второй компонент.
        /// Отдельно получаем запрещенные модификаторы для каждого компонента.
        /// Вызывается метод обновления первого компонента.
        /// Если же составляющая одна, то метод обновление сразу вызывается.
        /// </summary>
        private void UpdateComponents(ICompoundOrderItem currentItem, ModifierAdditionCostCalculator modifierAdditionCostCalculator) 
        {
            if (currentItem == null) throw new ArgumentNullException(nameof(currentItem));
            if (modifierAdditionCostCalculator == null) throw new ArgumentNullException(nameof(modifierAdditionCostCalculator));

            // An empty list stands for "nothing forbidden" when the item is not in a combo.
            var forbiddenModifiers = new List<IProduct>();
            if (comboGroupResrictions != null)
            {
                forbiddenModifiers = comboGroupResrictions.GetForbiddenModifiersForComboGroup(
                    currentItem.PrimaryComponent.Dish, currentItem.ProductSize).ToList();
            }

            // For a single-component item the secondary model is cleared, so bound views see that
            // there is no second component.
            if (currentItem.SecondaryComponent == null)
            {                
                primaryComponent.Update(currentItem.PrimaryComponent, modifierAdditionCostCalculator, forbiddenModifiers,
                    currentItem.ProductSize);
               
                SecondaryComponent = null;
            }
            else
            {                
                // The existing secondary model is reused across updates; a new one is built only
                // when none exists, using the same candidate products with the Secondary location.
                if (SecondaryComponent == null)
                    SecondaryComponent = new CompoundItemComponentEditModel(currentItem.FixedSplittableSimpleModifiers, currentItem.FixedSplittableGroupModifiers, candidateProducts, ModifierLocation.Secondary);

                // Each component is checked only against restrictions for its own dish, so the two
                // forbidden lists are computed separately.
                var secondaryForbiddenModifiers = new List<IProduct>();
                if (comboGroupResrictions != null)
                {
                    secondaryForbiddenModifiers = comboGroupResrictions.GetForbiddenModifiersForComboGroup(
                        currentItem.SecondaryComponent.Dish,currentItem.ProductSize).ToList();
                }               

                primaryComponent.Update(currentItem.PrimaryComponent, modifierAdditionCostCalculator, forbiddenModifiers,
                    currentItem.ProductSize);
                ((CompoundItemComponentEditModel)SecondaryComponent).Update(currentItem.SecondaryComponent, modifierAdditionCostCalculator, secondaryForbiddenModifiers,
                    currentItem.ProductSize);
            }
        }

        /// <summary>
        /// Обновление обычных модификаторов позиции.
        /// Отдельно получаем запрещенные модификаторы для каждого компонента.
        /// Получаем количество позиций.
        /// Устанавливаем все модификаторы вместе с их стоимостью, полученной с помощью метода CreateModifierGroups с указанием запрещённых.
        /// </summary>
        private void UpdateCommonModifiers(ICompoundOrderItem currentItem, ModifierAdditionCostCalculator modifierAdditionCostCalculator)
        {
            if (currentItem == null) throw new ArgumentNullException(nameof(currentItem));
            if (modifierAdditionCostCalculator == null) throw new ArgumentNullException(nameof(modifierAdditionCostCalculator));

            // Common modifiers apply to the whole item, so they are checked against the dishes of
            // both components.
            var forbiddenModifiers = new List<IProduct>();
            if (comboGroupResrictions != null)
            {
                forbiddenModifiers = comboGroupResrictions.GetForbiddenModifiersForComboGroup(
                    currentItem.PrimaryComponent.Dish, currentItem.ProductSize).ToList();

                if (currentItem.SecondaryComponent != null)
                {
                    // The union of both lists without repeats; for example, if the primary dish
                    // forbids A and B and the secondary forbids B and C, the result is A, B and C.
                    forbiddenModifiers = forbiddenModifiers.Concat(
                        comboGroupResrictions.GetForbiddenModifiersForComboGroup(
                            currentItem.SecondaryComponent.Dish, currentItem.ProductSize)).Distinct().ToList();
                }
            }

            // This local hides the field of the same name; common groups get the primary component
            // model as owner only for a non-splittable schema, and no owner otherwise.
            var primaryComponent = currentItem.ModifierSchema.IsSplittable ? null : PrimaryComponent;
            // Set enumerates the lazy sequence, so new group models are created on every update.
            commonModifierGroups.Set(
                CreateModifierGroups(currentItem.FixedCommonSimpleModifiers, currentItem.FixedCommonGroupModifiers,currentItem.CommonModifiers,
                    primaryComponent, currentItem.GetAmount(), modifierAdditionCostCalculator, ModifierLocation.Common, forbiddenModifiers,
                    currentItem.ProductSize));
        }

        /// <summary>
        /// Вернуть наборы модификаторов.
        /// </summary>
        /// <param name="simpleBindings">Привязки простых модификаторов.</param>
        /// <param name="groupBindings">Привязки групп модификаторов.</param>
        /// <param name="existingModifiers">Существующие модификаторы.</param>
        /// <param name="owner">Владелец.</param>
        /// <param name="parentAmount">Количество родительских блюд.</param>
        /// <param name="modifierAdditionCostCalculator">Калькулятор стоимости модификаторов.</param>
        /// <param name="location">Размещение в позиции заказа.</param>
        /// <param name="forbiddenModifiers">Запрещённые модификаторы.</param>
        /// <returns>Наборы модификаторов.</returns>
        /// <exception cref="ArgumentNullException">Вызывается, если <paramref name="simpleBindings"/> или <paramref name="groupBindings"/> или <paramref name="existingModifiers"/> или modifierAdditionCostCalculator is <value>null</value>.</exception>
        internal static IEnumerable<ICompoundItemModifierGroupModel> CreateModifierGroups(IEnumerable<IFixedSimpleChoiceBinding> simpleBindings, IEnumerable<IFixedGroupChoiceBinding> groupBindings, IEnumerable<IChoiceBindingEntry> existingModifiers, ICompoundItemComponentEditModel owner, decimal parentAmount, ModifierAdditionCostCalculator modifierAdditionCostCalculator, ModifierLocation location, IList<IProduct> forbiddenModifiers, IProductSize selectedParentSize)
        {
            // Because the method uses yield, these argument checks run when enumeration starts,
            // not when the method is called.
            if(simpleBindings == null)
                throw new ArgumentNullException(nameof(simpleBindings));

            if(groupBindings == null)
                throw new ArgumentNullException(nameof(groupBindings));

            if(existingModifiers == null)
                throw new ArgumentNullException(nameof(existingModifiers));

            if(modifierAdditionCostCalculator == null)
                throw new ArgumentNullException(nameof(modifierAdditionCostCalculator));

            // Keys are wrapped in Maybe so that modifiers with no parent group are grouped too;
            // they end up under the empty key used for the simple group below.
            var existingModifiersByGroup = existingModifiers.GroupBy(modifier => new Maybe<IProductGroup>(modifier.ParentGroupModifer))
                                                            .ToDictionary(group => group.Key, group => group.AsEnumerable());

            // One child group model is produced per group binding, in rank order, each given the
            // existing modifiers of that product group or an empty sequence.
            foreach(var groupBinding in groupBindings.OrderBy(groupBinding => groupBinding.Rank))
            {
                var group = existingModifiersByGroup.GetOrDefault(new Maybe<IProductGroup>(groupBinding.ProductGroup), Enumerable.Empty<IChoiceBindingEntry>());
                yield return new CompoundItemChildModifiersGroupModel(groupBinding, forbiddenModifiers, group, owner, parentAmount, modifierAdditionCostCalculator, location, selectedParentSize);
            }

            // The simple modifiers group is always yielded last, so the result has one more group
            // than there are group bindings and is never empty.
            yield return new CompoundItemSimpleModifiersGroupModel(simpleBindings, forbiddenModifiers, existingModifiersByGroup.GetOrDefault(new Maybe<IProductGroup>(null), Enumerable.Empty<IChoiceBindingEntry>()), owner, parentAmount, modifierAdditionCostCalculator, location, selectedParentSize);
        }

        /// <summary>
        /// Получить или задать выбранный для редактирования размер.
        /// </summary>
        public IProductSizeModel SelectedSize
        {
            // Backed by a read-only dependency property, so only this class can set it through the
            // private key while bound views get change notifications.
            get { return (IProductSizeModel)GetValue(SelectedSizeProperty); }
            private set { SetValue(SelectedSizePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey SelectedSizePropertyKey = RegisterReadOnly(o => o.SelectedSize);
        public static readonly DependencyProperty SelectedSizeProperty = SelectedSizePropertyKey.DependencyProperty;

        /// <summary>
        /// Второстепенная составляющая.
        /// </summary>
        public ICompoundItemComponentEditModel SecondaryComponent
        {
            // Null while the item has a single component; set in UpdateComponents.
            get { return (ICompoundItemComponentEditModel)GetValue(SecondaryComponentProperty); }
            private set { SetValue(SecondaryComponentPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey SecondaryComponentPropertyKey = RegisterReadOnly(o => o.SecondaryComponent);
        public static readonly DependencyProperty SecondaryComponentProperty = SecondaryComponentPropertyKey.DependencyProperty;

        /// <summary>
        /// Получить строку кол-ва и цены для позиции.
        /// </summary>
        public string AmountWithPriceString
        {
            // Set by Update from the item's amount and computed cost.
            get { return (string)GetValue(AmountWithPriceStringProperty); }
            private set { SetValue(AmountWithPriceStringPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey AmountWithPriceStringPropertyKey = RegisterReadOnly(o => o.AmountWithPriceString);
        public static readonly DependencyProperty AmountWithPriceStringProperty = AmountWithPriceStringPropertyKey.DependencyProperty;

        /// <summary>
        /// Kept for pricing calls, combo prices and the pricing time exposed above.
        /// </summary>
        private readonly IBaseOrder order;
        private readonly CompoundItemComponentEditModel primaryComponent;
        private readonly ObservableCollectionEx<IProductSizeModel> availableSizes = new ObservableCollectionEx<IProductSizeModel>();
        private readonly ObservableCollectionEx<ICompoundItemModifierGroupModel> commonModifierGroups = new ObservableCollectionEx<ICompoundItemModifierGroupModel>();
        private readonly ReadOnlyCollection<IProductModel> candidateProducts;
        /// <summary>
        /// Null when the product has no scale; read only through AllProductScaleSizes, which then
        /// throws.
        /// </summary>
        private readonly ReadOnlyCollection<IProductSize> allProductScaleSizes;

        /// <summary>
        /// Null when the item is not part of a combo group; checked before each use.
        /// </summary>
        private readonly ComboGroupResrictions comboGroupResrictions;
    }   
}
