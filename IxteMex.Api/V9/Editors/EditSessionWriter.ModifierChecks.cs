/*
 * Validates an order's modifiers before an edit session is written. It checks that a combo item is
 * in the combo price list, that simple and group modifiers stay within their bound amounts, and
 * that no product repeats within one modifier group. Product items are checked directly; compound
 * items are checked through their common modifiers and their primary and optional secondary
 * components. Each failure throws ConstraintViolationException, so the first violation ends the
 * check. When fiscal group override is set to cooking-place type, bindings for another cooking
 * place than the dish's are skipped or relaxed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Entities;
using Brarovo.Data.Remoting;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Localization.Texts;
using IChoiceBindingEntry = Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry;
using IDishOrderEntry = Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry;
using IFixedChildChoiceBinding = Brarovo.CashServer.Services.Data.IFixedChildChoiceBinding;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V9.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        #region checks

        /// <summary>
        /// Looks for the first RMS combo holding this item among its root items. It then asks the
        /// price list whether the item, at its size, combo group and combo size, is included in the
        /// menu for the order's price category and pricing time.
        /// </summary>
        private static void CheckRmsComboItemAvailability(IProductOrderItem item, IBaseOrder order)
        {
            // Item includes with combo, so if it is included with combo, combo must have the price too
            var item2PriceListCombo = order
                .Combos
                .FirstOrDefault(c =>
                    c.IsRmsCombo &&
                    c.OrderRootItemsByGroups.Values.Contains(item.Id));
            // An item that is not a root item of any RMS combo has nothing to check here.
            if (item2PriceListCombo == null)
                return;

            // First cannot fail here, because the combo was chosen for holding item.Id among these
            // values.
            var comboGroupId = item2PriceListCombo
                .OrderRootItemsByGroups
                .First(kv1 => kv1.Value == item.Id)
                .Key
                .GroupId;
            // A combo without a size passes a null size id in the key.
            var priceListItemInComboKey = new Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey(item.Dish, item.ProductSize, comboGroupId, item2PriceListCombo.Size?.Id);

            var priceCategory = order.GetPriceCategory();

            var isIncludedInMenu = ServiceFactory.Instance.PriceList.GetComboItemIncludedInMenu(priceListItemInComboKey, priceCategory, order.PricingTime);
            // Both false and an unknown (null) answer count as not available.
            if (isIncludedInMenu != true)
            {
                throw new ConstraintViolationException("Product \"{0}\" ({1}) with size \"{2}\" is not available in combo price list.", new object[]
                {
                    item.Dish.Name,
                    item.Dish.Id,
                    item.ProductSize?.Name,
                });
            }
        }

        /// <summary>
        /// Only non-deleted cooking items are checked, simple modifiers before group modifiers for
        /// each item.
        /// </summary>
        private static void CheckMandatoryModifiers(IBaseOrder order)
        {
            var cookingItems = order.Items.OfType<ICookingOrderItem>().Where(x => !x.IsDeleted());

            foreach (var item in cookingItems)
            {
                CheckMandatorySimpleModifiers(item);
                CheckMandatoryGroupModifiers(item);
            }
        }

        /// <summary>
        /// Items that are neither product nor compound items pass without a check.
        /// </summary>
        private static void CheckMandatorySimpleModifiers(ICookingOrderItem item)
        {
            var orderItemDishEntry = item as IProductOrderItem;
            if (orderItemDishEntry != null)
            {
                CheckMandatorySimpleModifiers(orderItemDishEntry.ChoiceBindingEntries,
                    orderItemDishEntry.FixedSimpleModifiers, orderItemDishEntry.Amount, orderItemDishEntry.Dish);
                return;
            }

            var compoundItem = item as ICompoundOrderItem;
            if (compoundItem == null) return;

            // Common modifiers are measured against the whole compound amount and the primary
            // dish. Each component is measured against its own amount and dish, with the same
            // splittable bindings for both.
            CheckMandatorySimpleModifiers(compoundItem.CommonModifiers, compoundItem.FixedCommonSimpleModifiers, compoundItem.GetAmount(), compoundItem.PrimaryComponent.Dish);
            CheckMandatorySimpleModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.PrimaryComponent.Amount, compoundItem.PrimaryComponent.Dish);
            // The secondary component is optional, so it is checked only when present.
            if (compoundItem.SecondaryComponent != null)
                CheckMandatorySimpleModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.SecondaryComponent.Amount, compoundItem.SecondaryComponent.Dish);
        }

        /// <summary>
        /// Simple modifiers are the non-deleted entries with no parent group. For each fixed simple
        /// binding, the entries of the bound product are summed and tested for presence and for the
        /// min/max range.
        /// </summary>
        private static void CheckMandatorySimpleModifiers(IReadOnlyList<IChoiceBindingEntry> modifiers, IReadOnlyList<IFixedSimpleChoiceBinding> simpleBindings, decimal parentAmount, IProduct dish)
        {
            var simpleModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == null && !modifier.IsDeleted()).ToList();

            // Read once per call and shared by both tests in the loop.
            var fiscalGroupOverrideTypeIsCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;

            foreach (var simpleBinding in simpleBindings)
            {
                var childSimpleModifier = simpleModifiers.Where(x => x.Dish == simpleBinding.Product).ToList();
                // A missing mandatory modifier fails only when the binding's cooking place matches
                // the dish's, or when override is not by cooking-place type.
                if (simpleBinding.MinimumAmount > 0 && !childSimpleModifier.Any() && (simpleBinding.CookingPlaceType == dish.CookingPlaceType || !fiscalGroupOverrideTypeIsCookingPlaceType))
                    throw new ConstraintViolationException(IxteMexApiV9::IxteMex.Api.Exceptions.ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT, "Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                        simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, dish.Name, dish.Id);

                // The binding decides the scaling. For example, entries totalling 6 on a parent
                // amount of 2 give 3 per parent unit, or 6 if the amount is independent. A
                // parentAmount of zero makes the decimal division throw DivideByZeroException.
                var modifierAmount = simpleBinding.AmountIndependentOfParentAmount
                    ? childSimpleModifier.Sum(x => x.Amount)
                    : childSimpleModifier.Sum(x => x.Amount) / parentAmount;
                // With no entries the amount is 0, which passes when the minimum is 0.
                if (modifierAmount < simpleBinding.MinimumAmount ||
                    modifierAmount > simpleBinding.MaximumAmount)
                {
                    // The same cooking-place relaxation applies here as to the missing-modifier
                    // test.
                    if (simpleBinding.CookingPlaceType == dish.CookingPlaceType || !fiscalGroupOverrideTypeIsCookingPlaceType)
                        throw new ConstraintViolationException(IxteMexApiV9::IxteMex.Api.Exceptions.ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                            "Order item modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                            simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, simpleBinding.MaximumAmount, modifierAmount, dish.Name, dish.Id);
                }
            }
        }

        /// <summary>
        /// Product items are checked binding by binding. Compound items go through
        /// CheckCompoundOrderItem, whose error text, when not empty, becomes the exception message.
        /// </summary>
        private static void CheckMandatoryGroupModifiers(ICookingOrderItem item)
        {
            var orderItemDishEntry = item as IProductOrderItem;
            if (orderItemDishEntry != null)
            {
                CheckMandatoryGroupModifiers(orderItemDishEntry.ChoiceBindingEntries, orderItemDishEntry.FixedGroupModifiers, orderItemDishEntry.Amount, orderItemDishEntry.Dish);
                return;
            }

            var compoundItem = item as ICompoundOrderItem;
            if (compoundItem == null) return;

            var compoundItemError = compoundItem.CheckCompoundOrderItem(compoundItem.FixedCommonGroupModifiers, compoundItem.FixedSplittableGroupModifiers);
            if (!compoundItemError.IsNullOrEmpty())
                throw new ConstraintViolationException(IxteMexApiV9::IxteMex.Api.Exceptions.ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT, "Compound product “{0}” ({1}) has invalid modifier amount: {2}",
                    compoundItem.PrimaryComponent.Dish.Name, compoundItem.PrimaryComponent.Dish.Id, compoundItemError);
        }

        /// <summary>
        /// For each fixed group binding, collects the non-deleted entries whose parent group is
        /// that binding's product group. Each entry is scaled by its own
        /// IsAmountIndependentOfParentAmount flag, not by a flag on the binding. It then checks the
        /// group total and each child binding.
        /// </summary>
        private static void CheckMandatoryGroupModifiers(
            IReadOnlyCollection<IChoiceBindingEntry> modifiers,
            IEnumerable<IFixedGroupChoiceBinding> groupBindings,
            decimal parentAmount,
            IProduct dish)
        {
            var fiscalGroupOverrideTypeIsCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;

            foreach (var fixedGroupModifier in groupBindings)
            {
                var childGroupModifiers = modifiers
                    .Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup && !modifier.IsDeleted())
                    .Select(modifier => new
                    {
                        Modifier = modifier,
                        Amount = modifier.IsAmountIndependentOfParentAmount()
                            ? modifier.Amount
                            : modifier.Amount / parentAmount,
                    }).ToList();
                // For example, dependent entries of 2 and 4 on a parent amount of 2 give 1 + 2 =
                // 3.
                var groupAmount = childGroupModifiers.Sum(childModifier => childModifier.Amount);

                if (groupAmount < fixedGroupModifier.MinimumAmount ||
                    groupAmount > fixedGroupModifier.MaximumAmount)
                {
                    // The group range error is suppressed only when override is by cooking-place
                    // type and some child binding has a cooking place other than the dish's.
                    if (!fiscalGroupOverrideTypeIsCookingPlaceType || !fixedGroupModifier.ChildBindings.Any(x => x.CookingPlaceType != dish.CookingPlaceType))
                        throw new ConstraintViolationException(IxteMexApiV9::IxteMex.Api.Exceptions.ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                            "Order item modifier “{0}” ({1}) in product “{5}” ({6}) has invalid group amount: min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.",
                            fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id, fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, groupAmount, dish.Name, dish.Id);
                }

                // Child bindings for another cooking place are skipped only under cooking-place
                // override. The remaining children must be present when their minimum is above 0
                // and must stay in range.
                foreach (IFixedChildChoiceBinding childBinding in fixedGroupModifier.ChildBindings.Where(childBinding => childBinding.CookingPlaceType == dish.CookingPlaceType || !fiscalGroupOverrideTypeIsCookingPlaceType))
                {
                    var childBindingModifiers = childGroupModifiers.Where(x => x.Modifier.Dish == childBinding.Product).ToList();
                    if (childBinding.MinimumAmount > 0 && !childBindingModifiers.Any())
                        throw new ConstraintViolationException(IxteMexApiV9::IxteMex.Api.Exceptions.ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT, "Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                            childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, dish.Name, dish.Id);

                    // These amounts are already scaled per parent unit, so they are summed as they
                    // are.
                    var modifierAmount = childBindingModifiers.Sum(x => x.Amount);
                    if (modifierAmount < childBinding.MinimumAmount ||
                        modifierAmount > childBinding.MaximumAmount)
                        throw new ConstraintViolationException(IxteMexApiV9::IxteMex.Api.Exceptions.ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                            "Сhild modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                            childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, childBinding.MaximumAmount, modifierAmount, dish.Name, dish.Id);
                }
            }
        }

        /// <summary>
        /// Unlike CheckMandatoryModifiers, order items are not filtered by IsDeleted here; only the
        /// modifiers are.
        /// </summary>
        private static void CheckDuplicatedModifiers(IBaseOrder order)
        {
            foreach (var orderItem in order.Items.OfType<IProductOrderItem>())
            {
                CheckDuplicatedModifiers(orderItem.ChoiceBindingEntries, orderItem);
            }

            foreach (var compoundItem in order.Items.OfType<ICompoundOrderItem>())
            {
                CheckDuplicatedModifiers(compoundItem.CommonModifiers, compoundItem);
                CheckDuplicatedModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem);
                if (compoundItem.SecondaryComponent != null)
                    CheckDuplicatedModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem);
            }
        }

        /// <summary>
        /// Groups the modifiers by parent group, where a null key gathers the simple modifiers. It
        /// then throws on the first product that appears twice in any group, listing the ids of its
        /// entries.
        /// </summary>
        private static void CheckDuplicatedModifiers(IReadOnlyCollection<IChoiceBindingEntry> modifiers, ICookingOrderItem cookingItem)
        {
            // Products that can set a mark are left out, so they may appear more than once.
            var modifiersGroups = modifiers.Where(m => !m.IsDeleted()).Where(m => !m.Dish.CanSetMark()).GroupBy(m => m.ParentGroupModifer, m => m.Dish);
            foreach (var modifiersGroup in modifiersGroups)
            {
                var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
                if (duplicatedProduct == null) continue;

                // The ids are taken from the full modifier list, so deleted entries with the same
                // product and group are listed too.
                var ids = modifiers.Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct).Select(modifier => modifier.Id.ToString()).Join(", ");
                // A null key means the duplicate is among simple modifiers; any other key names
                // the group in the message.
                if (modifiersGroup.Key == null)
                    throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.",
                        cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, ids);
                throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.",
                    cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, ids);
            }
        }

        #endregion
    }
}
