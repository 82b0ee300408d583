/*
 * Part of EditSessionWriter holding static checks that validate an order's combo items and
 * modifiers and report any breach by throwing ConstraintViolationException, so a check either
 * returns normally or stops the caller. The order-level methods walk the order's items, split them
 * into product items and compound items, and pass each modifier list with its fixed bindings,
 * parent amount and dish to list-level overloads that hold the actual rules. None of the methods
 * keeps state of its own; they read the order, the global price list service and the current
 * group's fiscal group override setting.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Taxes;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Localization;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10Preview1.Data.Orders;
using IChoiceBindingEntry = Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace IxteMex.Api.V10Preview1.Editors {
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Only items that appear as a root item of an RMS combo are checked; the group id of that
        /// root slot and the combo size (null when the combo has none) form the price list key.
        /// </summary>
        private static void CheckRmsComboItemAvailability(IProductOrderItem item, IBaseOrder order) {
            var orderCombo = order.Combos.FirstOrDefault(c => c.IsRmsCombo && c.OrderRootItemsByGroups.Values.Contains(item.Id));
            if (orderCombo == null) {
                return;
            }
            var groupId = orderCombo.OrderRootItemsByGroups.First(kv => kv.Value == item.Id).Key.GroupId;
            var priceListKey = new PriceListItemKey(item.Dish, item.ProductSize, groupId, orderCombo.Size?.Id);
            // A null answer from the price list is treated like false, so the item is rejected
            // unless the lookup returns exactly true.
            if (ServiceFactory.Instance.PriceList.GetComboItemIncludedInMenu(priceListKey, order.GetPriceCategory(), order.PricingTime) != true) {
                throw new ConstraintViolationException(
                    "Product \"{0}\" ({1}) with size \"{2}\" is not available in combo price list.",
                    item.Dish.Name, item.Dish.Id, item.ProductSize?.Name);
            }
        }

        /// <summary>
        /// Items reported as deleted are skipped, and each remaining item gets its simple bindings
        /// checked before its group bindings, so a simple-modifier failure is the one reported.
        /// </summary>
        private static void CheckMandatoryModifiers(IBaseOrder order) {
            var productOrderItems = order.Items.OfType<ICookingOrderItem>().Where(x => !x.IsDeleted());
            foreach (var cookingOrderItem in productOrderItems) {
                CheckMandatorySimpleModifiers(cookingOrderItem);
                CheckMandatoryGroupModifiers(cookingOrderItem);
            }
        }

        /// <summary>
        /// Items that are neither product nor compound items pass without a check.
        /// </summary>
        private static void CheckMandatorySimpleModifiers(ICookingOrderItem item) {
            var productOrderItem = item as IProductOrderItem;
            if (productOrderItem != null) {
                CheckMandatorySimpleModifiers(productOrderItem.ChoiceBindingEntries, productOrderItem.FixedSimpleModifiers, productOrderItem.Amount, productOrderItem.Dish);
                return;
            }
            var compoundOrderItem = item as ICompoundOrderItem;
            if (compoundOrderItem == null) {
                return;
            }
            // Common modifiers are measured against the whole compound amount from GetAmount(),
            // while each component's own modifiers use that component's amount and dish; both
            // components share the same splittable bindings.
            CheckMandatorySimpleModifiers(compoundOrderItem.CommonModifiers, compoundOrderItem.FixedCommonSimpleModifiers, compoundOrderItem.GetAmount(), compoundOrderItem.PrimaryComponent.Dish);
            CheckMandatorySimpleModifiers(compoundOrderItem.PrimaryComponent.Modifiers, compoundOrderItem.FixedSplittableSimpleModifiers, compoundOrderItem.PrimaryComponent.Amount, compoundOrderItem.PrimaryComponent.Dish);
            if (compoundOrderItem.SecondaryComponent != null) {
                CheckMandatorySimpleModifiers(compoundOrderItem.SecondaryComponent.Modifiers, compoundOrderItem.FixedSplittableSimpleModifiers, compoundOrderItem.SecondaryComponent.Amount, compoundOrderItem.SecondaryComponent.Dish);
            }
        }

        /// <summary>
        /// Checks top-level modifiers of one item against its fixed simple bindings; entries that
        /// belong to a group (ParentGroupModifer set) are left to the group check.
        /// </summary>
        private static void CheckMandatorySimpleModifiers(IReadOnlyList<IChoiceBindingEntry> modifiers, IReadOnlyList<IFixedSimpleChoiceBinding> simpleBindings, decimal parentAmount, IProduct dish) {
            var parentModifierEntries = modifiers.Where(modifier => modifier.ParentGroupModifer == null && !modifier.IsDeleted()).ToList();
            // When fiscal group override works by cooking place type, bindings whose cooking place
            // type differs from the dish's are exempt from both the missing and the range check
            // below.
            var fiscalGroupOverrideTypeCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
            foreach (var simpleBinding in simpleBindings) {
                var modifierEntries = parentModifierEntries.Where(x => x.Dish == simpleBinding.Product).ToList();
                // A missing mandatory modifier gets its own message before the amount check; with
                // a minimum of 0 and no entries the amount is 0 and passes the range test.
                if (simpleBinding.MinimumAmount > 0 && !modifierEntries.Any() && !(fiscalGroupOverrideTypeCookingPlaceType && simpleBinding.CookingPlaceType != dish.CookingPlaceType)) {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT, 
                        "Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                        simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, dish.Name, dish.Id);
                }
                // Unless the binding says the amount is independent of the parent, the amount is
                // taken per parent unit: entries totalling 4 on a parent amount of 2 give 2. A
                // parent amount of 0 on this path makes the decimal division throw
                // DivideByZeroException.
                var modifierAmount = simpleBinding.AmountIndependentOfParentAmount ? modifierEntries.Sum(x => x.Amount) : modifierEntries.Sum(x => x.Amount) / parentAmount;
                // Both bounds are inclusive.
                if (modifierAmount >= simpleBinding.MinimumAmount && modifierAmount <= simpleBinding.MaximumAmount) {
                    continue;
                }
                if (fiscalGroupOverrideTypeCookingPlaceType && simpleBinding.CookingPlaceType != dish.CookingPlaceType) {
                    continue;
                }
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                    "Order item modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                    simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, simpleBinding.MaximumAmount, modifierAmount, dish.Name, dish.Id);
            }
        }

        /// <summary>
        /// Compound items are not checked per binding here; the whole check is delegated to
        /// CheckCompoundOrderItem, and any non-empty result it returns is embedded in the exception
        /// message.
        /// </summary>
        private static void CheckMandatoryGroupModifiers(ICookingOrderItem item) {
            var productOrderItem = item as IProductOrderItem;
            if (productOrderItem != null) {
                CheckMandatoryGroupModifiers(productOrderItem.ChoiceBindingEntries, productOrderItem.FixedGroupModifiers, productOrderItem.Amount, productOrderItem.Dish);
                return;
            }
            var compoundOrderItem = item as ICompoundOrderItem;
            if (compoundOrderItem == null) {
                return;
            }
            var modificationResult = compoundOrderItem.CheckCompoundOrderItem(compoundOrderItem.FixedCommonGroupModifiers, compoundOrderItem.FixedSplittableGroupModifiers);
            if (!modificationResult.IsNullOrEmpty()) {
                throw new ConstraintViolationException(
                    ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                    "Compound product “{0}” ({1}) has invalid modifier amount: {2}",
                    compoundOrderItem.PrimaryComponent.Dish.Name, compoundOrderItem.PrimaryComponent.Dish.Id, modificationResult);
            }
            
        }

        /// <summary>
        /// Each group binding is checked twice: first the total of all its children against the
        /// group's bounds, then each child binding on its own.
        /// </summary>
        private static void CheckMandatoryGroupModifiers(IReadOnlyCollection<IChoiceBindingEntry> modifiers, IEnumerable<IFixedGroupChoiceBinding> groupBindings, decimal parentAmount, IProduct dish) {
            var fiscalGroupOverrideTypeCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
            foreach (var fixedGroupModifier in groupBindings) {
                // Unlike the simple check, whether an amount is taken per parent unit is decided
                // by each modifier entry, not by the binding. For example, with a parent amount of
                // 2, a dependent child of 4 counts as 2.
                var childModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup && !modifier.IsDeleted())
                    .Select(modifier => new { Modifier = modifier, Amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / parentAmount }).ToList();
                var sumOfChildAmounts = childModifiers.Sum(childModifier => childModifier.Amount);
                // Example: group bounds 1 to 3, parent amount 2, dependent children of 2 and 4
                // give 1 + 2 = 3, which passes.
                if (sumOfChildAmounts < fixedGroupModifier.MinimumAmount || sumOfChildAmounts > fixedGroupModifier.MaximumAmount) {
                    // With override by cooking place type on, a wrong group total is tolerated as
                    // soon as any child binding has a cooking place type other than the dish's.
                    if (!fiscalGroupOverrideTypeCookingPlaceType || !fixedGroupModifier.ChildBindings.Any(x => x.CookingPlaceType != dish.CookingPlaceType)) {
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                            "Order item modifier “{0}” ({1}) in product “{5}” ({6}) has invalid group amount: min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.",
                            fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id, fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, sumOfChildAmounts, dish.Name, dish.Id);
                    }
                }
                // With the override on, only child bindings matching the dish's cooking place type
                // are checked; with it off, all child bindings are.
                foreach (var childBinding in fixedGroupModifier.ChildBindings.Where(childBinding => !fiscalGroupOverrideTypeCookingPlaceType || dish.CookingPlaceType == childBinding.CookingPlaceType)) {
                    var childModifierEntries = childModifiers.Where(x => x.Modifier.Dish == childBinding.Product).ToList();
                    // Mandatory child bindings must have at least one entry even if the group
                    // total is already within range.
                    if (childBinding.MinimumAmount > 0 && !childModifierEntries.Any()) {
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                            "Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                            childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, dish.Name, dish.Id);
                    }
                    // These amounts were already taken per parent unit when the child list was
                    // built, so they are summed without dividing again.
                    var modifierAmount = childModifierEntries.Sum(x => x.Amount);
                    if (modifierAmount >= childBinding.MinimumAmount && modifierAmount <= childBinding.MaximumAmount) {
                        continue;
                    }
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.INVALID_MODIFIER_AMOUNT,
                        "Сhild modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                        childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, childBinding.MaximumAmount, modifierAmount, dish.Name, dish.Id);
                }
            }
        }

        /// <summary>
        /// Items are not filtered by deletion at this level; deleted modifier entries are excluded
        /// inside the list-level check.
        /// </summary>
        private static void CheckDuplicatedModifiers(IBaseOrder order) {
            foreach (var productOrderItem in order.Items.OfType<IProductOrderItem>()) {
                CheckDuplicatedModifiers(productOrderItem.ChoiceBindingEntries, productOrderItem);
            }
            // A compound item's common modifiers and each component's modifiers are checked as
            // separate lists, so the same dish in two lists is not reported as a duplicate.
            foreach (var compoundOrderItem in order.Items.OfType<ICompoundOrderItem>()) {
                CheckDuplicatedModifiers(compoundOrderItem.CommonModifiers, compoundOrderItem);
                CheckDuplicatedModifiers(compoundOrderItem.PrimaryComponent.Modifiers, compoundOrderItem);
                if (compoundOrderItem.SecondaryComponent != null) {
                    CheckDuplicatedModifiers(compoundOrderItem.SecondaryComponent.Modifiers, compoundOrderItem);
                }
            }
        }

        /// <summary>
        /// Entries are grouped by their parent group, with null standing for top-level simple
        /// modifiers, and only dishes for which CanSetMark is false take part. The first group in
        /// which FirstDuplicateOrDefault returns a dish causes the throw, so at most one duplicate
        /// is reported per call.
        /// </summary>
        private static void CheckDuplicatedModifiers(IReadOnlyCollection<IChoiceBindingEntry> modifiers, ICookingOrderItem cookingItem) {
            foreach (var modifiersGroup in modifiers.Where(m => !m.IsDeleted() && !m.Dish.CanSetMark()).GroupBy(m => m.ParentGroupModifer, m => m.Dish)) {
                var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
                if (duplicatedProduct == null) {
                    continue;
                }
                // The ids come from the unfiltered list, so entries with the same group and dish
                // are listed even if deleted or excluded above.
                var duplicatedModifierIds = modifiers.Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct).Select(modifier => modifier.Id.ToString()).Join(", ");
                // A null group key means the duplicates are simple modifiers, which have no group
                // name to report.
                if (modifiersGroup.Key == null) {
                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.",
                        cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifierIds);   
                }
                throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.",
                        cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifierIds);
            }
        }
    }
}
