/*
 * Validates the changed orders, delivery orders and reserves cached in the edit session's context,
 * and throws ConstraintViolationException on the first modifier rule that is broken. Modifier
 * validation walks every cooking item of each changed order. Mandatory simple modifiers must be
 * present and within their amount bounds. Group modifiers must sum within the group bounds, with
 * their mandatory children present. No dish may appear twice under the same parent group. Compound
 * items are checked separately for their common modifiers, their primary component and, if
 * present, their secondary component. Reserve checks pair each changed order with its reserve, or
 * each changed reserve with its order, and compare guests and tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.BackwardCompatibility.V7;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.EntityBuilders.PreOrders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Payments;
using Brarovo.CashServer.Services.Validations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Managers;

namespace IxteMex.Api.V8Preview1.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Calls CheckPrimaryComponent with true on every compound item in both the changed orders
        /// and the changed delivery orders.
        /// </summary>
        void CheckCompoundItemsHavePrimaryComponents()
        {
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)
                .SelectMany(order => order.Items)
                .OfType<ICompoundOrderItemBuilder>()
                .ForEach(compoundItem => CheckPrimaryComponent(compoundItem, true));
        }

        void CheckModifiers()
        {
            foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders))
            {
                // For each order, the mandatory checks run before the duplicate checks, so an
                // order that breaks both rules reports the mandatory violation.
                CheckMandatoryModifiers(order);
                CheckDuplicatedModifiers(order);
            }
        }

        static void CheckMandatoryModifiers(IBaseOrderBuilder order)
        {
            foreach (var item in order.Items.OfType<ICookingOrderItemBuilder>())
            {
                CheckMandatorySimpleModifiers(item);
                CheckMandatoryGroupModifiers(item);
            }
        }

        static void CheckMandatorySimpleModifiers(ICookingOrderItemBuilder item)
        {
            // Product items check their own entries against their fixed simple bindings and the
            // item amount. Cooking items that are neither product nor compound pass without
            // checks.
            var productItem = item as IProductOrderItemBuilder;
            if (productItem != null)
            {
                CheckMandatorySimpleModifiers(productItem.ChoiceBindingEntries, productItem.FixedSimpleModifiers, productItem.Amount);
                return;
            }

            var compoundItem = item as ICompoundOrderItemBuilder;
            if (compoundItem == null)
                return;

            // A compound item is checked in three scopes. Common modifiers use the common bindings
            // and the whole item amount. Each component's modifiers use the splittable bindings
            // and that component's amount.
            CheckMandatorySimpleModifiers(compoundItem.CommonModifiers, compoundItem.FixedCommonSimpleModifiers, compoundItem.GetAmount());
            CheckMandatorySimpleModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.PrimaryComponent.Amount);
            // The secondary component is optional and is checked only when it is present.
            if (compoundItem.SecondaryComponent != null)
                CheckMandatorySimpleModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.SecondaryComponent.Amount);
        }

        static void CheckMandatorySimpleModifiers(IEnumerable<IChoiceBindingEntryBuilder> modifiers, IEnumerable<IFixedSimpleChoiceBinding> simpleBindings, decimal parentAmount)
        {
            // Only entries without a parent group count as simple modifiers here; group children
            // are left to the group checks.
            var simpleModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == null).ToList();

            // A binding is mandatory only when its minimum is above 0. It counts as present when
            // some simple entry's Dish equals the binding's Product, whatever that entry's amount
            // is.
            var missingFixedSimpleModifier = simpleBindings
                .Where(x => x.MinimumAmount > 0)
                .FirstOrDefault(fixedSimpleModifier => !simpleModifiers.Select(x => x.Dish).Contains(fixedSimpleModifier.Product));
            if (missingFixedSimpleModifier != null)
                throw new ConstraintViolationException("Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing. Mandatory modifier should have been added within the same edit session.",
                    missingFixedSimpleModifier.Product.Name, missingFixedSimpleModifier.Product.Id, missingFixedSimpleModifier.MinimumAmount);

            foreach (var modifier in simpleModifiers)
            {
                var simpleChoiceBinding = modifier.SimpleChoiceBinding;
                // Unless the binding is independent of the parent amount, the amount is normalized
                // per parent unit. For example, modifier amount 4 on an item amount 2 gives 2,
                // which is then compared with the bounds. A parent amount of 0 makes this decimal
                // division throw DivideByZeroException.
                var amount = simpleChoiceBinding.AmountIndependentOfParentAmount ? modifier.Amount : modifier.Amount / parentAmount;
                // Both bounds are inclusive: an amount equal to the minimum or maximum passes.
                if (amount < simpleChoiceBinding.MinimumAmount || amount > simpleChoiceBinding.MaximumAmount)
                {
                    throw new ConstraintViolationException(
                        "Order item modifier “{0}” ({1}) has invalid amount: " +
                        "min = {2}, max = {3}, actual = {4}.",
                        modifier.GetEntryName(), modifier.Id,
                        simpleChoiceBinding.MinimumAmount, simpleChoiceBinding.MaximumAmount, amount);
                }
            }
        }

        static void CheckMandatoryGroupModifiers(ICookingOrderItemBuilder item)
        {
            var productItem = item as IProductOrderItemBuilder;
            if (productItem != null)
            {
                CheckMandatoryGroupModifiers(productItem.ChoiceBindingEntries, productItem.FixedGroupModifiers, productItem.Amount);
                return;
            }

            var compoundItem = item as ICompoundOrderItemBuilder;
            if (compoundItem == null)
                return;

            // Compound group modifiers are validated by CheckCompoundOrderItem, which returns a
            // message. A null or empty message means the item passes.
            var error = compoundItem.CheckCompoundOrderItem(compoundItem.FixedCommonGroupModifiers.AsReadOnly(), compoundItem.FixedSplittableGroupModifiers.AsReadOnly());
            if (!error.IsNullOrEmpty())
                throw new ConstraintViolationException(error);
        }

        static void CheckMandatoryGroupModifiers(ICollection<IChoiceBindingEntryBuilder> modifiers, IEnumerable<IFixedGroupChoiceBinding> groupBindings, decimal parentAmount)
        {
            foreach (var fixedGroupModifier in groupBindings)
            {
                // Entries belong to a fixed group when their ParentGroupModifer is that group.
                // Each amount is normalized per parent unit in the same way as for simple
                // modifiers.
                var childModifiers = modifiers
                    .Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup)
                    .Select(modifier => new {Modifier = modifier, Amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / parentAmount})
                    .ToList();

                // The group bound applies to the sum of the normalized child amounts. For example,
                // children of 1 and 2 give 3, which fails a group maximum of 2. A group with no
                // children sums to 0, so a group minimum above 0 fails here before the
                // missing-child check runs.
                var groupAmount = childModifiers.Sum(childModifier => childModifier.Amount);
                if (groupAmount < fixedGroupModifier.MinimumAmount || groupAmount > fixedGroupModifier.MaximumAmount)
                    throw new ConstraintViolationException(
                        "Order item modifier “{0}” ({1}) has invalid group amount: " +
                        "min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.",
                        fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id,
                        fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, groupAmount);

                // A child binding with a minimum above 0 must be matched by some child entry whose
                // Dish is the binding's Product.
                var missingChildBinding = fixedGroupModifier.ChildBindings.Where(childBinding => childBinding.MinimumAmount > 0)
                    .FirstOrDefault(childBinding => !childModifiers.Select(x => x.Modifier.Dish).Contains(childBinding.Product));
                if (missingChildBinding != null)
                    throw new ConstraintViolationException("Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing. Mandatory modifier should have been added within the same edit session.",
                        missingChildBinding.Product.Name, missingChildBinding.Product.Id, missingChildBinding.MinimumAmount);

                // Each child is also checked against its own child binding bounds, and only the
                // first child out of range is reported.
                var childModifierWithInvalidAmount = childModifiers.FirstOrDefault(x => x.Amount < x.Modifier.ChildChoiceBinding.MinimumAmount || x.Amount > x.Modifier.ChildChoiceBinding.MaximumAmount);
                if (childModifierWithInvalidAmount != null)
                    throw new ConstraintViolationException(
                        "Order item modifier “{0}” ({1}) has invalid amount: " +
                        "min = {2}, max = {3}, actual = {4}.",
                        childModifierWithInvalidAmount.Modifier.GetEntryName(), childModifierWithInvalidAmount.Modifier.Id,
                        childModifierWithInvalidAmount.Modifier.ChildChoiceBinding.MinimumAmount, childModifierWithInvalidAmount.Modifier.ChildChoiceBinding.MaximumAmount, childModifierWithInvalidAmount.Amount);
            }
        }

        static void CheckDuplicatedModifiers(IBaseOrderBuilder order)
        {
            // A product item's entry list is checked as one set.
            foreach (var item in order.Items.OfType<IProductOrderItemBuilder>())
                CheckDuplicatedModifiers(item.ChoiceBindingEntries, item);

            // A compound item's common and component lists are checked apart, so the same dish in
            // the common list and in a component list is not reported as a duplicate.
            foreach (var item in order.Items.OfType<ICompoundOrderItemBuilder>())
            {
                CheckDuplicatedModifiers(item.CommonModifiers, item);
                CheckDuplicatedModifiers(item.PrimaryComponent.Modifiers, item);
                if (item.SecondaryComponent != null)
                    CheckDuplicatedModifiers(item.SecondaryComponent.Modifiers, item);
            }
        }

        static void CheckDuplicatedModifiers(ICollection<IChoiceBindingEntryBuilder> modifiers, ICookingOrderItemBuilder cookingItem)
        {
            // Entries are grouped by parent group, with a null key for simple modifiers, and each
            // entry is reduced to its Dish. So the same dish under two different groups is
            // allowed.
            var modifiersGroups = modifiers.GroupBy(m => (IProductGroup) m.ParentGroupModifer, m => m.Dish);
            foreach (var modifiersGroup in modifiersGroups)
            {
                var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
                if (duplicatedProduct != null)
                {
                    // Collects the ids of every entry holding the duplicated dish in this group,
                    // so the message names all of them.
                    var entryIds = modifiers.Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct).Select(modifier => modifier.Id.ToString()).Join(", ");
                    // A null key means the duplicates are simple modifiers, which need a message
                    // without a group name.
                    if (modifiersGroup.Key == null)
                    {
                        throw new ConstraintViolationException(
                            "Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.",
                            cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, entryIds);
                    }
                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.",
                        cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, entryIds);
                }
            }
        }

        void CheckReserveWithOrdersConstraints()
        {
            // From the order side: each changed order with a non-empty ReserveId is paired with
            // the reserve that GetReserve finds for that id.
            var attachReserveToOrdersEntities = context.CachedEntities.ChangedOrders.Where(order => order.ReserveId != Guid.Empty)
                .Select(order => new { Order = order, Reserve = GetReserve(context.CachedEntities, order.ReserveId) });

            // From the reserve side: each changed reserve with a non-empty OrderId is paired with
            // the order that GetOrder finds for that id.
            var attachOrderToReservesEntities = context.CachedEntities.ChangedReserves.Where(reserve => reserve.OrderId != Guid.Empty)
                .Select(reserve => new { Order = GetOrder(context.CachedEntities, reserve.OrderId), Reserve = reserve });

            // Union drops pairs whose members compare equal, because anonymous types compare
            // member by member. A link reached from both sides is checked once when both lookups
            // yield equal objects.
            foreach (var attachEntities in attachReserveToOrdersEntities.Union(attachOrderToReservesEntities))
            {
                // Guests are compared before tables, so a pair that breaks both rules fails on the
                // guest check first.
                CheckReserveGuestsCorrespondsToOrderGuests(attachEntities.Reserve, attachEntities.Order);
                CheckReserveTableCorrespondsToOrderTable(attachEntities.Reserve, attachEntities.Order);
            }
        }
    }
}
