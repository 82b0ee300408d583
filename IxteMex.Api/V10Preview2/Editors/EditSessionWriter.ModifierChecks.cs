/*
 * Validates an order's combo items and modifiers and throws ConstraintViolationException at the
 * first violation found. CheckMandatoryModifiers walks the order's non-deleted cooking items. It
 * compares each item's modifier entries with its fixed simple and group bindings, turning amounts
 * into per-unit values unless they are marked independent of the parent amount.
 * CheckDuplicatedModifiers separately rejects a dish that repeats within one parent group or among
 * the simple modifiers. When the group config sets the fiscal group override to cooking place
 * type, bindings whose cooking place type differs from the dish's are exempt from some checks. All
 * methods are static and read only the services config and the price list.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IChoiceBindingEntry = Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry;
using IFixedChildChoiceBinding = Brarovo.CashServer.Services.Data.IFixedChildChoiceBinding;
using IFixedGroupChoiceBinding = Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding;
using IFixedSimpleChoiceBinding = Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace IxteMex.Api.V10Preview2.Editors {
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Session for user-edited order items or combos which need to checked at once
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Only the first RMS combo whose root items include this item is considered, and an item
        /// outside any RMS combo passes. The price list lookup returns a nullable flag, and a null
        /// answer counts as included, so only an explicit false throws.
        /// </summary>
        private static void CheckRmsComboItemAvailability(IProductOrderItem item, IBaseOrder order) {
            var parentRmsCombo = order.Combos.FirstOrDefault(c => c.IsRmsCombo && c.OrderRootItemsByGroups.Values.Contains(item.Id));
            if(parentRmsCombo == null)
                return;
            // First cannot fail here, because the combo was chosen for containing item.Id among
            // its values.
            var comboGroupId = parentRmsCombo.OrderRootItemsByGroups.First(kv => kv.Value == item.Id).Key.GroupId;
            var priceListKey = new PriceListItemKey(item.Dish, item.ProductSize, comboGroupId, parentRmsCombo.Size?.Id);
            if(!(Services.PriceList.GetComboItemIncludedInMenu(priceListKey, order.GetPriceCategory(), order.PricingTime) ?? true)) {
                throw new ConstraintViolationException(
                                "Product \"{0}\" ({1}) with size \"{2}\" is not available in combo price list.",
                                item.Dish.Name, item.Dish.Id, item.ProductSize?.Name);
            }
        }

        private static void CheckMandatoryModifiers(IBaseOrder order) {
            // Deleted items are skipped. Each remaining item is checked for simple modifiers and
            // then group modifiers, and the first failure aborts the whole check.
            foreach(var cookingItem in order.Items.OfType<ICookingOrderItem>().Where(x => !x.IsDeleted())) {
                CheckMandatorySimpleModifiers(cookingItem);
                CheckMandatoryGroupModifiers(cookingItem);
            }
        }

        /// <summary>
        /// For a compound item, the common modifiers are checked with the compound amount and then
        /// each component's modifiers with that component's amount. Both components use the same
        /// splittable bindings. Cooking items of any other type are not checked.
        /// </summary>
        private static void CheckMandatorySimpleModifiers(ICookingOrderItem item) {
            if(item is IProductOrderItem productItem) {
                CheckMandatorySimpleModifiers(productItem.ChoiceBindingEntries, productItem.FixedSimpleModifiers, productItem.Amount, productItem.Dish);
            } else {
                var compoundItem = item as ICompoundOrderItem;
                if(compoundItem == null) return;
                // The common modifiers are judged against the primary component's dish, both for
                // the cooking place type match and in messages.
                CheckMandatorySimpleModifiers(compoundItem.CommonModifiers, compoundItem.FixedCommonSimpleModifiers, compoundItem.GetAmount(), compoundItem.PrimaryComponent.Dish);
                CheckMandatorySimpleModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.PrimaryComponent.Amount, compoundItem.PrimaryComponent.Dish);
                if (compoundItem.SecondaryComponent != null) {
                    CheckMandatorySimpleModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.SecondaryComponent.Amount, compoundItem.SecondaryComponent.Dish);
                }
            }
        }

        private static void CheckMandatorySimpleModifiers(IReadOnlyList<IChoiceBindingEntry> modifiers, IReadOnlyList<IFixedSimpleChoiceBinding> simpleBindings, decimal parentAmount, IProduct dish)
        {
            // Only top-level entries count as simple modifiers. Entries with a parent group belong
            // to the group check.
            var simpleModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == null && !modifier.IsDeleted()).ToList();
            var forceCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
            foreach(var simpleBinding in simpleBindings)
            {
                var existingModifier = simpleModifiers.Where(x => x.Dish == simpleBinding.Product).ToList();
                bool notMatchingCookingPlaceType = simpleBinding.CookingPlaceType != dish.CookingPlaceType;
                // A binding can be skipped only when the override is forced and its cooking place
                // type differs from the dish's.
                bool canBeSkipped = forceCookingPlaceType ? notMatchingCookingPlaceType : false;

                // A binding with a minimum above zero and no matching entry fails here, unless it
                // can be skipped, before any amount is computed.
                if(simpleBinding.MinimumAmount > 0 && !existingModifier.Any() && !canBeSkipped)
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.ITEM_WITHOUT_MANDATORY_MODIFIERS,
                        "Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                        simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, dish.Name, dish.Id);
                // The binding decides the units. With amounts 2 and 4 on a parent amount of 3 and
                // a dependent binding, the total is 6 / 3 = 2; with an independent binding it is
                // 6. This is decimal division, so a parent amount of zero throws
                // DivideByZeroException even when no entry matches.
                var totalAmount = simpleBinding.AmountIndependentOfParentAmount ? existingModifier.Sum(x => x.Amount) : existingModifier.Sum(x => x.Amount) / parentAmount;
                // With no entries the total is 0, which passes when the minimum is 0 and the
                // maximum is not negative.
                if(totalAmount < simpleBinding.MinimumAmount || totalAmount > simpleBinding.MaximumAmount)
                {
                    // This is the same condition as canBeSkipped, so a skippable binding never
                    // fails on its amount.
                    if (!forceCookingPlaceType || !notMatchingCookingPlaceType)
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.INCORRECT_MODIFIER_AMOUNT,
                            "Order item modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                            simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, simpleBinding.MaximumAmount, totalAmount, dish.Name, dish.Id);
                }
            }
        }

        /// <summary>
        /// A product item is checked against its fixed group bindings directly. A compound item
        /// delegates to CheckCompoundOrderItem, and any non-empty error string it returns becomes
        /// the exception message.
        /// </summary>
        private static void CheckMandatoryGroupModifiers(ICookingOrderItem item)
        {
            if(item is IProductOrderItem productItem)
                CheckMandatoryGroupModifiers(productItem.ChoiceBindingEntries, productItem.FixedGroupModifiers, productItem.Amount, productItem.Dish);
            else if(item is ICompoundOrderItem compoundItem)
            {
                var error = compoundItem.CheckCompoundOrderItem(
                    compoundItem.FixedCommonGroupModifiers,
                    compoundItem.FixedSplittableGroupModifiers
                );

                if(!error.IsNullOrEmpty())
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.INCORRECT_MODIFIER_AMOUNT,
                    "Compound product “{0}” ({1}) has invalid modifier amount: {2}",
                    compoundItem.PrimaryComponent.Dish.Name, compoundItem.PrimaryComponent.Dish.Id, error);
                }
            }
        }

        /// <summary>
        /// Unlike the simple check, each entry's own flag decides whether its amount is divided by
        /// the parent amount. Group totals and child totals are therefore in the same per-entry
        /// units, and a zero parent amount throws on any dependent entry.
        /// </summary>
        private static void CheckMandatoryGroupModifiers(
            IReadOnlyCollection<IChoiceBindingEntry> modifiers,
            IEnumerable<IFixedGroupChoiceBinding> groupBindings,
            decimal parentAmount,
            IProduct dish)
        {
            var forceCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
            foreach(var fixedGroupModifier in groupBindings)
            {
                var occurrences = modifiers
                    .Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup && !modifier.IsDeleted())
                    .Select(modifier => new
                    {
                        Modifier = modifier,
                        Amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / parentAmount
                    })
                    .ToList();

                // The group total is the sum of the already normalized amounts of all the group's
                // non-deleted entries.
                var totalAmount = occurrences.Sum(childModifier => childModifier.Amount);
                if(totalAmount < fixedGroupModifier.MinimumAmount || totalAmount > fixedGroupModifier.MaximumAmount)
                {
                    // Despite its name, this is true when any child binding's cooking place type
                    // differs from the dish's. Under the forced override, that exempts the whole
                    // group total from the range check.
                    var atLeastOneChildMatches = fixedGroupModifier.ChildBindings.Any(childBinding => childBinding.CookingPlaceType != dish.CookingPlaceType);
                    if (!forceCookingPlaceType || !atLeastOneChildMatches)
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.INCORRECT_MODIFIER_AMOUNT,
                            "Order item modifier “{0}” ({1}) in product “{5}” ({6}) has invalid group amount: min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.",
                            fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id, fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, totalAmount, dish.Name, dish.Id);
                }

                // Under the forced override, only child bindings with the dish's cooking place
                // type are checked. Otherwise all of them are.
                foreach(var childBinding in fixedGroupModifier.ChildBindings.Where(childBinding => !forceCookingPlaceType || dish.CookingPlaceType == childBinding.CookingPlaceType))
                {
                    // Occurrences are matched to a child binding by dish, reusing the group's
                    // normalized amounts.
                    var occurencesOfChildProduct = occurrences.Where(x => x.Modifier.Dish == childBinding.Product).ToList();

                    // A mandatory child with no entries gets the ITEM_WITHOUT_MANDATORY_MODIFIERS
                    // reason rather than an amount error.
                    if(childBinding.MinimumAmount > 0 && !occurencesOfChildProduct.Any())
                    {
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.ITEM_WITHOUT_MANDATORY_MODIFIERS,
                            "Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                            childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, dish.Name, dish.Id);
                    }

                    // For a child with min 1 and max 2 and normalized entries of 1 and 1.5, the
                    // amount is 2.5, which throws on the next check.
                    var childAmount = occurencesOfChildProduct.Sum(x => x.Amount);
                    if(childAmount < childBinding.MinimumAmount || childAmount > childBinding.MaximumAmount)
                    {
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.INCORRECT_MODIFIER_AMOUNT,
                            "Сhild modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                            childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, childBinding.MaximumAmount, childAmount, dish.Name, dish.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Deleted order items are not filtered here, unlike CheckMandatoryModifiers. For compound
        /// items the common, primary and secondary lists are checked separately, so the same dish
        /// in two of them is not a duplicate.
        /// </summary>
        private static void CheckDuplicatedModifiers(IBaseOrder order) {
            foreach(var productItem in order.Items.OfType<IProductOrderItem>())
                CheckDuplicatedModifiers(productItem.ChoiceBindingEntries, productItem);
            foreach(var compoundItem in order.Items.OfType<ICompoundOrderItem>()) {
                CheckDuplicatedModifiers(compoundItem.CommonModifiers, compoundItem);
                CheckDuplicatedModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem);
                if (compoundItem.SecondaryComponent != null) {
                    CheckDuplicatedModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem);
                }
            }
        }

        private static void CheckDuplicatedModifiers(IReadOnlyCollection<IChoiceBindingEntry> modifiers, ICookingOrderItem cookingItem) {
            // Deleted entries and dishes that can take a mark are left out. Entries are grouped by
            // parent group, with a null key for simple modifiers, and each group yields its
            // dishes.
            var groups = modifiers
                .Where(m => !m.IsDeleted() && !m.Dish.CanSetMark())
                .GroupBy(m => m.ParentGroupModifer, m => m.Dish);
            foreach(var modifiersGroup in groups) {
                // A null result skips the group; otherwise the returned dish is reported, and the
                // method stops at the first such group.
                var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
                if(duplicatedProduct == null)
                    continue;
                // The listed ids come from the unfiltered list, so deleted entries with the same
                // dish and parent group also appear.
                var childIds = String.Join(", ", modifiers
                    .Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct)
                    .Select(modifier => modifier.Id.ToString()));
                // A null key marks simple modifiers, which get their own message; any other key
                // names the group.
                if(modifiersGroup.Key == null)
                    throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.",
                        cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, childIds);
                else
                    throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.",
                        cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, childIds);
            }
        }
    }
}
