/*
 * Validates a compound order item, a dish made of a primary and an optional secondary component
 * under a modifier schema, against the minimum and maximum totals set for its modifiers. It also
 * derives the item's amount and visible names. CheckCompoundOrderItem drives the validation: it
 * takes the amount from GetAmount and runs per-modifier and per-group checks, first for common
 * modifiers and then for each component, stopping at the first violation. Each check pairs
 * configured limits with summed modifier amounts, resolves overrides through the
 * GetOverriddenMinMax overloads, and returns a localized message or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
    /// <summary>
    /// Stateless extension methods on ICompoundOrderItem, so every result depends only on the item
    /// and the arguments passed in.
    /// </summary>
    public static class CompoundOrderItemExtensions
    {
        /// <summary>
        /// Возвращает стоимость элемента заказа с составным блюдом жёсткими связями с учётом количества.
        /// Если составное блюдо представлено только одним компонентом, то возвращается стоимость этого компонента.
        /// </summary>
        /// <param name="orderItem">Элемент заказа с составным блюдом</param>
        /// <returns>Стоимость</returns>
        public static decimal GetAmount(this ICompoundOrderItem orderItem)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // The amount is the primary component's amount plus the secondary's when present, e.g.
            // 120 + 80 gives 200, while a single-component item yields 120; PrimaryComponent is
            // dereferenced unchecked, so it must be set.
            return orderItem.SecondaryComponent == null
                ? orderItem.PrimaryComponent.Amount
                : orderItem.PrimaryComponent.Amount + orderItem.SecondaryComponent.Amount;
        }

        /// <summary>
        /// Возвращает видимое имя составного блюда элемента заказа.
        /// </summary>
        /// <param name="orderItem">Элемент заказа</param>
        /// <returns>Имя составного блюда</returns>
        public static string GetName(this ICompoundOrderItem orderItem)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // With one component the visible name is that component's entry name; once a second
            // component is present the combined dish is shown under the modifier schema's name.
            return orderItem.SecondaryComponent == null
                ? orderItem.PrimaryComponent.GetEntryName()
                : orderItem.ModifierSchema.Name;
        }

        /// <summary>
        ///  Возвращает видимое иностранное имя составного блюда элемента заказа.
        /// </summary>
        /// <param name="orderItem">Элемент заказа</param>
        /// <returns>Иностранное имя составного блюда</returns>
        public static string GetForeignName(this ICompoundOrderItem orderItem)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // Same choice as GetName: the component's foreign entry name for a single component,
            // otherwise the schema's Name.
            return orderItem.SecondaryComponent == null
                ? orderItem.PrimaryComponent.GetEntryForeignName()
                : orderItem.ModifierSchema.Name;
        }

        /// <summary>
        /// Проверяет группы суммарной стоимостью модификаторов
        /// </summary>
        private static string CheckModifiersGroupAmountLimit(
            IEnumerable<IChoiceBindingEntry> modifiers,
            IEnumerable<IFixedGroupChoiceBinding> groupBindings,
            IReadOnlyCollection<IModifierSchemaAddition> additions,
            decimal parentAmount)
        {
            // Additions may be null and are passed on to GetOverriddenMinMax, which then keeps the
            // bindings' own limits; parentAmount must be nonzero whenever a counted modifier
            // depends on it, since decimal division by zero throws.
            if (modifiers == null)
                throw new ArgumentNullException("modifiers");
            if (groupBindings == null)
                throw new ArgumentNullException("groupBindings");

            // Modifiers without a parent group are dropped and the rest are grouped by that group,
            // then joined to the group bindings; a binding with no matching modifiers gets an
            // empty side that counts as 0. Dependent modifiers are divided by parentAmount: with
            // parentAmount 2 and modifiers of 4 and 2 the group total is 2 + 1 = 3, which breaks a
            // 1..2 limit. Only the first out-of-range group is reported.
            var amountError = modifiers.Where(x => x.ParentGroupModifer != null)
                .GroupBy(m => m.ParentGroupModifer)
                .RightOuterJoin(groupBindings, g => g.Key, x => x.ProductGroup)
                .Select(p => new
                {
                    Limit = new
                    {
                        MinimumMaximumAmount = GetOverriddenMinMax(additions, p.Second),
                        ProductGroupName = p.Second.ProductGroup.Name
                    },
                    Amount = p.First.IsEmpty ? 0 : p.First.Value.Sum(m =>
                        m.IsAmountIndependentOfParentAmount() ?
                        m.Amount : m.Amount / parentAmount)
                })
                .FirstOrDefault(x => x.Amount < x.Limit.MinimumMaximumAmount.First || x.Amount > x.Limit.MinimumMaximumAmount.Second);
            // The message arguments are the group name, the computed total, then the lower and
            // upper bounds.
            return amountError == null
                ? null
                : String.Format(
                    OrderScreenLocalResources.ModifiersGroupAmountLimitViolatedErrorMessage,
                    amountError.Limit.ProductGroupName,
                    amountError.Amount,
                    amountError.Limit.MinimumMaximumAmount.First,
                    amountError.Limit.MinimumMaximumAmount.Second);
        }

        /// <summary>
        ///  Проверка элемента заказа общими модификаторами на ограниченную суммарную стоимость  
        /// </summary>
        private static string CheckCommonModifiersAmountLimit(
            this ICompoundOrderItem orderItem,
            IList<IChoiceBindingEntry> modifiers,
            decimal fullAmount)
        {
            // Limits come from the item's own fixed common bindings rather than from parameters;
            // fullAmount is the whole item's amount from GetAmount.
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // Entries are summed per (parent group, dish) pair, so repeated entries of one
            // modifier under one group add up; the simple-modifier limits below, keyed with a null
            // group, find their totals this way.
            var amounts = modifiers.GroupBy(x => Tuples.Pair(x.ParentGroupModifer, x.Dish))
                .Select(kvp => new
                {
                    Key = kvp.Key,
                    Amount = kvp.Sum(x => x.Amount)
                });
            // Each child binding of a common group becomes a limit keyed by (group, product) and
            // each simple binding one keyed by (null, product); overrides are ignored for
            // splittable schemas, otherwise the primary component's additions apply. A limit with
            // no summed entries gets 0, so it fails any minimum above 0. Dependent totals are
            // divided by fullAmount: 6 over an amount of 3 gives 2.
            var amountError = orderItem.FixedCommonGroupModifiers.SelectMany(g => g.ChildBindings.Select(x =>
                new
                {
                    MinimumMaximumAmount = GetOverriddenMinMax(orderItem.ModifierSchema.IsSplittable ? null : orderItem.PrimaryComponent.ModifierBindingAdditions, x),
                    IndependentAmount = x.AmountIndependentOfParentAmount,
                    Key = Tuples.Pair(g.ProductGroup, x.Product)
                })).Concat(orderItem.FixedCommonSimpleModifiers.Select(x => new
                {
                    MinimumMaximumAmount = GetOverriddenMinMax(orderItem.ModifierSchema.IsSplittable ? null : orderItem.PrimaryComponent.ModifierBindingAdditions, x),
                    IndependentAmount = x.AmountIndependentOfParentAmount,
                    Key = new Pair<IProductGroup, IProduct>(null, x.Product)
                })).LeftOuterJoin(amounts, y => y.Key, m => m.Key)
                .Select(p => new
                {
                    Limit = p.First,
                    Amount = p.Second.IsEmpty ? 0m : p.First.IndependentAmount ? p.Second.Value.Amount : p.Second.Value.Amount / fullAmount
                })
                .FirstOrDefault(x => x.Amount < x.Limit.MinimumMaximumAmount.First || x.Amount > x.Limit.MinimumMaximumAmount.Second);

            // Reports the modifier product's name, the computed total and both bounds.
            return amountError == null
                ? null
                : String.Format(
                    OrderScreenLocalResources.ModifierAmountLimitViolatedErrorMessage,
                    amountError.Limit.Key.Second.Name,
                    amountError.Amount,
                    amountError.Limit.MinimumMaximumAmount.First,
                    amountError.Limit.MinimumMaximumAmount.Second);
        }

        /// <summary>
        ///  Проверка элемента заказа модификаторами компонентов на ограниченную суммарную стоимость  
        /// </summary>
        private static string CheckComponentModifiersAmountLimit(
            this ICompoundOrderItem orderItem,
            IReadOnlyCollection<IChoiceBindingEntry> modifiers,
            IReadOnlyCollection<IModifierSchemaAddition> additions,
            decimal parentAmount)
        {
            // Same matching as CheckCommonModifiersAmountLimit, but against the item's splittable
            // bindings, with one component's additions and amount supplied by the caller.
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            var amounts = modifiers.GroupBy(x => Tuples.Pair(x.ParentGroupModifer, x.Dish))
                .Select(kvp => new
                {
                    Key = kvp.Key,
                    Amount = kvp.Sum(x => x.Amount)
                });
            // Each splittable limit is resolved through the given additions and matched to the
            // summed entries, a missing modifier counting as 0; totals that depend on the parent
            // are divided by parentAmount, the component's amount.
            var amountError = orderItem.FixedSplittableGroupModifiers.SelectMany(g => g.ChildBindings.Select(x =>
                new
                {
                    MinimumMaximumAmount = GetOverriddenMinMax(additions, x),
                    IndependentAmount = x.AmountIndependentOfParentAmount,
                    Key = Tuples.Pair(g.ProductGroup, x.Product)
                })).Concat(orderItem.FixedSplittableSimpleModifiers.Select(x => new
                {
                    MinimumMaximumAmount = GetOverriddenMinMax(additions, x),
                    IndependentAmount = x.AmountIndependentOfParentAmount,
                    Key = new Pair<IProductGroup, IProduct>(null, x.Product)
                })).LeftOuterJoin(amounts, y => y.Key, m => m.Key)
                .Select(p => new
                {
                    Limit = p.First,
                    Amount = p.Second.IsEmpty ? 0m : p.First.IndependentAmount ? p.Second.Value.Amount : p.Second.Value.Amount / parentAmount
                })
                .FirstOrDefault(x => x.Amount < x.Limit.MinimumMaximumAmount.First || x.Amount > x.Limit.MinimumMaximumAmount.Second);

            return amountError == null
                ? null
                : String.Format(
                    OrderScreenLocalResources.ModifierAmountLimitViolatedErrorMessage,
                    amountError.Limit.Key.Second.Name,
                    amountError.Amount,
                    amountError.Limit.MinimumMaximumAmount.First,
                    amountError.Limit.MinimumMaximumAmount.Second);
        }

        /// <summary>
        /// Возвращает минимальное и максимальное значения доп модификатора для родительской группы
        /// </summary>
        private static Pair<int, int> GetOverriddenMinMax(
            IReadOnlyCollection<IModifierSchemaAddition> additions,
            IFixedGroupChoiceBinding groupChoiceBinding)
        {
            // Without additions the group binding's own range stands; e.g. a binding of 1..4
            // returns (1, 4).
            if (additions == null)
                return Tuples.Pair(groupChoiceBinding.MinimumAmount, groupChoiceBinding.MaximumAmount);
            // Group-level overrides are looked up with no modifier product.
            var addition = additions.GetModifierSchemaAddition(parentGroup: groupChoiceBinding.ProductGroup, modifierProduct: null);
            if (addition == null)
                return Tuples.Pair(groupChoiceBinding.MinimumAmount, groupChoiceBinding.MaximumAmount);
            // Each bound is overridden separately: an addition with MaximumAmount 6 and no
            // MinimumAmount turns 1..4 into (1, 6).
            return Tuples.Pair(addition.MinimumAmount ?? groupChoiceBinding.MinimumAmount,
                               addition.MaximumAmount ?? groupChoiceBinding.MaximumAmount);
        }

        /// <summary>
        /// Возвращает минимальное и максимальное значения доп модификатора для дочерней одиночной группы
        /// </summary>
        private static Pair<int, int> GetOverriddenMinMax(
            IReadOnlyCollection<IModifierSchemaAddition> additions,
            IFixedChildChoiceBinding childChoiceBinding)
        {
            if (additions == null)
                return Tuples.Pair(childChoiceBinding.MinimumAmount, childChoiceBinding.MaximumAmount);
            // Child overrides are looked up by the product's parent group together with the
            // product itself.
            var addition = additions.GetModifierSchemaAddition(parentGroup: childChoiceBinding.Product.Parent, modifierProduct: childChoiceBinding.Product);
            if (addition == null)
                return Tuples.Pair(childChoiceBinding.MinimumAmount, childChoiceBinding.MaximumAmount);
            // As with groups, only the bounds the addition sets replace the binding's values.
            return Tuples.Pair(addition.MinimumAmount ?? childChoiceBinding.MinimumAmount,
                               addition.MaximumAmount ?? childChoiceBinding.MaximumAmount);
        }

        /// <summary>
        /// Возвращает минимальное и максимальное значения доп модификатора для простого бюда
        /// </summary>
        private static Pair<int, int> GetOverriddenMinMax(
            IReadOnlyCollection<IModifierSchemaAddition> additions,
            IFixedSimpleChoiceBinding simpleChoiceBinding)
        {
            if (additions == null)
                return Tuples.Pair(simpleChoiceBinding.MinimumAmount, simpleChoiceBinding.MaximumAmount);
            // The lookup for a simple binding passes no parent group, only the product.
            var addition = additions.GetModifierSchemaAddition(parentGroup: null, modifierProduct: simpleChoiceBinding.Product);
            if (addition == null)
                return Tuples.Pair(simpleChoiceBinding.MinimumAmount, simpleChoiceBinding.MaximumAmount);
            return Tuples.Pair(addition.MinimumAmount ?? simpleChoiceBinding.MinimumAmount,
                               addition.MaximumAmount ?? simpleChoiceBinding.MaximumAmount);
        }

        /// <summary>
        /// Проверяет заказ с составным блюдом на соблюдение ограничения по общей суммарной стоимости модификаторов
        /// </summary>
        public static string CheckCompoundOrderItem(
            this ICompoundOrderItem result,
            IReadOnlyCollection<IFixedGroupChoiceBinding> fixedCommonGroupModifiers,
            IReadOnlyCollection<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers)
        {
            // Materialized once as a list because CheckCommonModifiersAmountLimit takes an IList
            // and groups over it; OfType keeps only choice-binding entries, while the later checks
            // take the common and component modifier lists directly.
            var modifiers = result.WithIncludedChildren().OfType<IChoiceBindingEntry>().ToList();

            // The full amount, both components included, scales common modifiers that depend on
            // the parent amount.
            var amount = result.GetAmount();

            // Checks run in a fixed order (common per-modifier, common per-group, then each
            // component's group and per-modifier limits) and the first non-empty message is
            // returned, so later violations stay hidden until earlier ones are resolved.
            var amountError = result.CheckCommonModifiersAmountLimit(modifiers, amount);
            if (!amountError.IsNullOrEmpty())
                return amountError;

            // For a splittable schema the common group limits use no overrides; otherwise the
            // primary component's additions apply, matching what CheckCommonModifiersAmountLimit
            // does for per-modifier limits.
            var additions = result.ModifierSchema.IsSplittable ? null : result.PrimaryComponent.ModifierBindingAdditions;
            amountError = CheckModifiersGroupAmountLimit(result.CommonModifiers, fixedCommonGroupModifiers, additions, amount);
            if (!amountError.IsNullOrEmpty())
                return amountError;

            // Component checks use the component's own modifiers, additions and amount, so
            // dependent totals are relative to that component rather than to the whole item.
            amountError = CheckModifiersGroupAmountLimit(result.PrimaryComponent.Modifiers, fixedSplittableGroupModifiers,
                result.PrimaryComponent.ModifierBindingAdditions, result.PrimaryComponent.Amount);
            if (!amountError.IsNullOrEmpty())
                return amountError;

            amountError = result.CheckComponentModifiersAmountLimit(result.PrimaryComponent.Modifiers, result.PrimaryComponent.ModifierBindingAdditions, result.PrimaryComponent.Amount);
            if (!amountError.IsNullOrEmpty())
                return amountError;

            // A single-component item has passed every check once it gets here.
            if (result.SecondaryComponent == null)
                return null;

            amountError = CheckModifiersGroupAmountLimit(result.SecondaryComponent.Modifiers, fixedSplittableGroupModifiers,
                result.SecondaryComponent.ModifierBindingAdditions, result.SecondaryComponent.Amount);
            if (!amountError.IsNullOrEmpty())
                return amountError;

            amountError = result.CheckComponentModifiersAmountLimit(result.SecondaryComponent.Modifiers, result.SecondaryComponent.ModifierBindingAdditions, result.SecondaryComponent.Amount);
            // Null signals that every check passed; an empty message from the last check is also
            // turned into null.
            return amountError.IsNullOrEmpty() ? null : amountError;
        }
    }
}
