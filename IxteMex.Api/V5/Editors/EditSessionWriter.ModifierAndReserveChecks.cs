/*
 * Validates order builders and linked reserves, throwing ConstraintViolationException at the first
 * violation found. Modifier checks walk each cooking item and split into product items and
 * compound items. Simple and group modifier bindings must be present when their minimum is
 * positive, and their amounts must fall within the binding's range. Modifiers must not repeat a
 * dish within the same parent group. The reserve check is an instance method and reads changed
 * orders and reserves from the context's cached entities, pairing each order with its reserve and
 * comparing them.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Customers;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using ApiEditors = IxteMexApiV5::IxteMex.Api.V5.Editors;

namespace IxteMex.Api.V5.Editors
{
    /// <summary>
    /// Сохраняет внесённые изменения сессии редактирования пакетным образом в соответствии с политикой сохранения,
    /// указанной при создании сессии редактирования.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckMandatoryModifiers(IBaseOrderBuilder order)
        {
            // Only cooking items carry modifiers, so other item kinds are skipped by OfType.
            foreach (var cookingItem in order.Items.OfType<ICookingOrderItemBuilder>())
            {
                // Simple modifiers are checked before group modifiers, so when both are wrong the
                // simple-modifier error is the one reported.
                CheckMandatorySimpleModifiers(cookingItem);
                CheckMandatoryGroupModifiers(cookingItem);
            }
        }

        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckMandatorySimpleModifiers(ICookingOrderItemBuilder item)
        {
            // A product item keeps all its modifiers in one list and is checked against its own
            // amount.
            var productOrderItem = item as IProductOrderItemBuilder;
            if (productOrderItem != null)
            {
                CheckMandatorySimpleModifiers(productOrderItem.ChoiceBindingEntries, productOrderItem.FixedSimpleModifiers, productOrderItem.Amount);
                return;
            }
            
            // A cooking item that is neither a product nor a compound item passes without checks.
            var compoundModifier = item as ICompoundOrderItemBuilder;
            if (compoundModifier == null)
            {
                return;
            }

            // Common modifiers are measured against the whole compound item's amount from
            // GetAmount().
            CheckMandatorySimpleModifiers(compoundModifier.CommonModifiers, compoundModifier.FixedCommonSimpleModifiers, compoundModifier.GetAmount());
            // Splittable bindings are shared by both components, and each component's modifiers
            // are checked against that component's own amount.
            CheckMandatorySimpleModifiers(compoundModifier.PrimaryComponent.Modifiers, compoundModifier.FixedSplittableSimpleModifiers, compoundModifier.PrimaryComponent.Amount);
            if (compoundModifier.SecondaryComponent != null)
            {
                CheckMandatorySimpleModifiers(compoundModifier.SecondaryComponent.Modifiers, compoundModifier.FixedSplittableSimpleModifiers, compoundModifier.SecondaryComponent.Amount);
            }
        }

        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckMandatorySimpleModifiers(
            IEnumerable<IChoiceBindingEntryBuilder> modifiers,
            IEnumerable<IFixedSimpleChoiceBinding> simpleBindings,
            decimal parentAmount)
        {
            // Entries with no parent group are the simple modifiers; group children are left to
            // the group check.
            var simpleModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == null).ToList();

            // Only bindings with a positive minimum are mandatory. A binding counts as present
            // when some simple modifier's Dish equals its Product, whatever that modifier's amount
            // is.
            var missingFixedSimpleModifier = simpleBindings
                .Where(x => x.MinimumAmount > 0)
                .FirstOrDefault(fixedSimpleModifier => !simpleModifiers.Select(x => x.Dish).Contains(fixedSimpleModifier.Product));
            if (missingFixedSimpleModifier != null)
            {
                throw new ConstraintViolationException(
                    "Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing. " +
                    "Mandatory modifier should have been added within the same edit session.",
                    missingFixedSimpleModifier.Product.Name,
                    missingFixedSimpleModifier.Product.Id,
                    missingFixedSimpleModifier.MinimumAmount);
            }

            // Each present simple modifier has its amount compared with its own binding's range.
            foreach (var modifier in simpleModifiers)
            {
                var fixedSimpleModifier = modifier.SimpleChoiceBinding;
                // A dependent amount is per unit of the parent. For example, a modifier amount of
                // 4 on a parent amount of 2 gives 2, which passes for min 1 and max 3. A
                // parentAmount of zero makes this decimal division throw DivideByZeroException.
                var modifierAmount = fixedSimpleModifier.AmountIndependentOfParentAmount
                    ? modifier.Amount
                    : modifier.Amount / parentAmount;
                // Both bounds are inclusive, so an amount equal to the minimum or the maximum is
                // accepted.
                if (modifierAmount < fixedSimpleModifier.MinimumAmount || modifierAmount > fixedSimpleModifier.MaximumAmount)
                {
                    throw new ConstraintViolationException(
                        "Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}.",
                        modifier.GetEntryName(),
                        modifier.Id,
                        fixedSimpleModifier.MinimumAmount,
                        fixedSimpleModifier.MaximumAmount,
                        modifierAmount);
                }
            }
        }

        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckMandatoryGroupModifiers(ICookingOrderItemBuilder item)
        {
            // Product items are checked here. Compound items delegate to CheckCompoundOrderItem.
            var productOrderItem = item as IProductOrderItemBuilder;
            if (productOrderItem != null)
            {
                CheckMandatoryGroupModifiers(productOrderItem.ChoiceBindingEntries, productOrderItem.FixedGroupModifiers, productOrderItem.Amount);
                return;
            }

            var compoundModifier = item as ICompoundOrderItemBuilder;
            if (compoundModifier == null)
            {
                return;
            }

            // CheckCompoundOrderItem returns an error message rather than throwing. A null or
            // empty string means the item is valid.
            var error = compoundModifier.CheckCompoundOrderItem(compoundModifier.FixedCommonGroupModifiers.AsReadOnly(), compoundModifier.FixedSplittableGroupModifiers.AsReadOnly());
            if (!error.IsNullOrEmpty())
            {
                throw new ConstraintViolationException(error);
            }
        }

        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckMandatoryGroupModifiers(
            ICollection<IChoiceBindingEntryBuilder> modifiers,
            IEnumerable<IFixedGroupChoiceBinding> groupBindings,
            decimal parentAmount)
        {
            // Every group binding is checked, including one with no child modifiers, so an empty
            // group fails whenever its minimum is above zero.
            foreach (var fixedGroupModifier in groupBindings)
            {
                // Children are matched to the binding by reference-equal ParentGroupModifer.
                // Amount independence is read from each modifier here, while the simple check
                // reads it from the binding.
                var childModifiers = modifiers
                    .Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup)
                    .Select(modifier => new
                    {
                        Modifier = modifier,
                        Amount = modifier.IsAmountIndependentOfParentAmount()
                            ? modifier.Amount
                            : modifier.Amount / parentAmount
                    })
                    .ToList();

                // The group total is the sum of the children's normalised amounts. For example,
                // children of 2 and 4 on a parent amount of 2 sum to 1 + 2 = 3.
                var groupAmount = childModifiers.Sum(childModifier => childModifier.Amount);
                if (groupAmount < fixedGroupModifier.MinimumAmount || groupAmount > fixedGroupModifier.MaximumAmount)
                {
                    throw new ConstraintViolationException(
                        "Order item modifier “{0}” ({1}) has invalid group amount: min = {2}, max = {3}, actual = {4}. " +
                        "Ensure that interconnected product and modifier changes are in the same edit session.",
                        fixedGroupModifier.ProductGroup.Name,
                        fixedGroupModifier.ProductGroup.Id,
                        fixedGroupModifier.MinimumAmount,
                        fixedGroupModifier.MaximumAmount,
                        groupAmount);
                }

                // This runs after the group total check, so a missing mandatory child that also
                // leaves the total short is reported as a group amount error.
                var missingFixedChildModifier = fixedGroupModifier.ChildBindings
                    .Where(childBinding => childBinding.MinimumAmount > 0)
                    .FirstOrDefault(childBinding => !childModifiers.Select(x => x.Modifier.Dish).Contains(childBinding.Product));
                if (missingFixedChildModifier != null)
                {
                    throw new ConstraintViolationException(
                        "Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing. " +
                        "Mandatory modifier should have been added within the same edit session.",
                        missingFixedChildModifier.Product.Name,
                        missingFixedChildModifier.Product.Id,
                        missingFixedChildModifier.MinimumAmount);
                }

                // Each child's normalised amount is also checked against its own child binding's
                // range. Only the first child out of range is reported.
                var invalidChildModifier = childModifiers
                    .FirstOrDefault(x => x.Amount < x.Modifier.ChildChoiceBinding.MinimumAmount || x.Amount > x.Modifier.ChildChoiceBinding.MaximumAmount);
                if (invalidChildModifier != null)
                {
                    throw new ConstraintViolationException(
                        "Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}.",
                        invalidChildModifier.Modifier.GetEntryName(),
                        invalidChildModifier.Modifier.Id,
                        invalidChildModifier.Modifier.ChildChoiceBinding.MinimumAmount,
                        invalidChildModifier.Modifier.ChildChoiceBinding.MaximumAmount,
                        invalidChildModifier.Amount);
                }
            }
        }

        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckDuplicatedModifiers(IBaseOrderBuilder order)
        {
            // Product items and compound items are scanned in two separate passes.
            foreach (var productOrderItem in order.Items.OfType<IProductOrderItemBuilder>())
            {
                CheckDuplicatedModifiers(productOrderItem.ChoiceBindingEntries, productOrderItem);
            }

            // Each modifier list of a compound item is checked on its own, so the same dish in the
            // common and component lists is not treated as a duplicate.
            foreach (var compositeOrderItem in order.Items.OfType<ICompoundOrderItemBuilder>())
            {
                CheckDuplicatedModifiers(compositeOrderItem.CommonModifiers, compositeOrderItem);
                CheckDuplicatedModifiers(compositeOrderItem.PrimaryComponent.Modifiers, compositeOrderItem);
                if (compositeOrderItem.SecondaryComponent != null)
                {
                    CheckDuplicatedModifiers(compositeOrderItem.SecondaryComponent.Modifiers, compositeOrderItem);
                }
            }
        }

        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckDuplicatedModifiers(ICollection<IChoiceBindingEntryBuilder> modifiers, ICookingOrderItemBuilder cookingItem)
        {
            // Grouping by parent group, with the dish as the element, finds repeats within one
            // group. The same dish under two different groups is allowed.
            foreach (var modifiersGroup in modifiers.GroupBy(m => m.ParentGroupModifer, m => m.Dish))
            {
                var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
                if (duplicatedProduct != null)
                {
                    // The message lists the ids of every entry in that group with the duplicated
                    // dish, joined by commas, not just the second one.
                    var duplicatedModifierIds = modifiers
                        .Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct)
                        .Select(modifier => modifier.Id.ToString())
                        .Join(", ");

                    // A null key means the duplicates are simple modifiers, which uses a different
                    // message.
                    if (modifiersGroup.Key == null)
                    {
                        throw new ConstraintViolationException(
                            "Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.",
                            cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id,
                            duplicatedModifierIds);
                    }

                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.",
                        cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id,
                        duplicatedProduct.Name, duplicatedProduct.Id,
                        duplicatedModifierIds);
                }
            }
        }

        /// <summary>
        /// Reserve and order pairs are collected from both directions: changed orders that point to
        /// a reserve, and changed reserves that point to an order.
        /// </summary>
        private void CheckReserveWithOrdersConstraints()
        {
            // An empty Guid means the order has no linked reserve.
            var bothSided = context.CachedEntities.ChangedOrders
                .Where(order => order.ReserveId != Guid.Empty)
                .Select(order => new { Order = order, Reserve = GetReserve(context.CachedEntities, order.ReserveId) });

            // An empty Guid means the reserve has no linked order.
            var orderSided = context.CachedEntities.ChangedReserves
                .Where(reserve => reserve.OrderId != Guid.Empty)
                .Select(reserve => new { Order = GetOrder(context.CachedEntities, reserve.OrderId), Reserve = reserve });

            // Union compares the anonymous pairs by both members, so a pair reached from both
            // sides is checked once when both lookups return equal objects.
            foreach (var pair in bothSided.Union(orderSided))
            {
                CheckReserveGuestsCorrespondsToOrderGuests(pair.Reserve, pair.Order);
                CheckReserveTableCorrespondsToOrderTable(pair.Reserve, pair.Order);
            }
        }

        /// <exception cref="ApiException">A business error occured.</exception>
        private static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrderBuilder order)
        {
            // A lookup that yields null is rejected with ArgumentNullException before any business
            // comparison is made.
            if (reserve == null) throw new ArgumentNullException("reserve");
            if (order == null) throw new ArgumentNullException("order");

            // The reserve's guest count must equal the order's InitialGuestsAmount exactly. For
            // example, a reserve with 4 guests and an order with 3 fails.
            if (reserve.GuestsCount != order.InitialGuestsAmount)
            {
                throw new ConstraintViolationException(
                    "Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. " +
                    "Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.",
                    reserve.Number, reserve.Id, reserve.GuestsCount,
                    order.Number, order.Id, order.InitialGuestsAmount);
            }
        }
    }
}
