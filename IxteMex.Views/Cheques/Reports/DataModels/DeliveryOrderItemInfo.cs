/*
 * Builds the report row for an ordered dish, together with the rows of its modifiers, for either a
 * plain product item or a compound item. Each constructor hands the dish data to the
 * DeliveryOrderEntryInfo base with Guid.Empty as parent. It then maps the modifiers to
 * DeliveryOrderItemModifierInfo rows whose parent id is the item or component id. For each
 * modifier, allergen names and codes are fetched from the allergen service, de-duplicated and
 * comma-joined. Its food value comes from the bound product at the item's size. Modifiers is
 * filled once and is read-only afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryOrderItemInfo : DeliveryOrderEntryInfo
    {
        public IReadOnlyCollection<DeliveryOrderItemModifierInfo> Modifiers { get; }
        /// <summary>
        /// Plain product item: the base gets true in the slot where a modifier passes its dish's
        /// PrechequePrintable flag, and the cooking place and type come from the order item.
        /// </summary>
        public DeliveryOrderItemInfo(IProductOrderItem orderItem, ICollection<IAppliedDiscountItem> categorizedDiscounts, Guid guestId, IOrderPrices orderPrices, bool isPartOfCombo, string comment, string allergens, string allergenCodes, Brarovo.CashServer.Services.Data.FoodValue foodValue)
            : base(orderItem, Guid.Empty, categorizedDiscounts, guestId, true, orderPrices, isPartOfCombo, false, false, orderItem.CookingPlace, orderItem.CookingPlaceType, comment, allergens, allergenCodes, foodValue)
        {
            // Deleted modifiers are dropped first. A modifier is flagged hidden when
            // IsModifierThatMustBeHidden judges it against the item amount and its default amount.
            // Both Case branches take Product, so either binding kind yields the product whose
            // food value is read at the item's size.
            Modifiers = orderItem.ChoiceBindingEntries.Where(m => !m.IsDeleted())
                        .Select(cb => new DeliveryOrderItemModifierInfo(cb, orderItem.Id, categorizedDiscounts, guestId, orderPrices, isPartOfCombo, false
                            , cb.IsModifierThatMustBeHidden(orderItem.Amount, DefaultAmountHelper.GetDefaultAmount(cb, orderItem))
                            , cb.GetCookingPlace(), cb.GetCookingPlaceType(), ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Name).Distinct().JoinWithComma()
                            , ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Code).Distinct().JoinWithComma(), cb.GetBinding().Case<IProduct>(
                                x => x.Product,
                                x => x.Product
                                )
                            .GetFoodValue(orderItem.ProductSize)))
                        .ToList();
        }

        /// <summary>
        /// Compound item rendered through one component: the base describes the component, but the
        /// cooking place and type are the compound item's, and the row is not marked as part of a
        /// compound.
        /// </summary>
        public DeliveryOrderItemInfo(
            ICompoundOrderItem item,
            ICompoundItemComponent compoundItemComponent,
            ICollection<IAppliedDiscountItem> categorizedDiscounts,
            Guid guestId,
            IOrderPrices orderPrices,
            bool isPartOfCombo,
            string comment,
            string allergens,
            string allergenCodes,
            Brarovo.CashServer.Services.Data.FoodValue foodValue
        ) :
            base(compoundItemComponent, Guid.Empty, categorizedDiscounts, guestId, true, orderPrices, isPartOfCombo, false, false,
                item.CookingPlace, item.CookingPlaceType, comment, allergens, allergenCodes, foodValue)
        {
            // Common modifiers use the compound item's id and total amount, and the component's
            // own modifiers then follow with the component's id and amount. Both sets read food
            // value at the compound item's size and are marked as not part of a compound.
            Modifiers = item.CommonModifiers.Select(cb => new DeliveryOrderItemModifierInfo(cb, item.Id, categorizedDiscounts, guestId, orderPrices, isPartOfCombo, false, cb.IsModifierThatMustBeHidden(item.GetAmount(), DefaultAmountHelper.GetDefaultAmount(cb, item)), cb.GetCookingPlace(), cb.GetCookingPlaceType(), ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Name).Distinct().JoinWithComma()
                            , ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Code).Distinct().JoinWithComma(), cb.GetBinding().Case<IProduct>(
                                x => x.Product,
                                x => x.Product
                              ).GetFoodValue(item.ProductSize))
                            )
                      .Concat(compoundItemComponent.Modifiers.Select(cb => new DeliveryOrderItemModifierInfo(cb, compoundItemComponent.Id, categorizedDiscounts, guestId, orderPrices, isPartOfCombo, false, cb.IsModifierThatMustBeHidden(compoundItemComponent.Amount, DefaultAmountHelper.GetDefaultAmount(cb, compoundItemComponent)), cb.GetCookingPlace(), cb.GetCookingPlaceType(), ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Name).Distinct().JoinWithComma()
                            , ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Code).Distinct().JoinWithComma(), cb.GetBinding().Case<IProduct>(
                                x => x.Product,
                                x => x.Product
                              ).GetFoodValue(item.ProductSize))
                            ))
                      .ToList();
        }

        /// <summary>
        /// Header row for a compound item: the base gets the item's id, name and cooking place,
        /// plus category and parent group names from the primary component (null when missing). The
        /// remaining slots get zeros, nulls and an empty string.
        /// </summary>
        public DeliveryOrderItemInfo(
            ICompoundOrderItem item,
            ICollection<IAppliedDiscountItem> categorizedDiscounts,
            Guid guestId,
            IOrderPrices orderPrices,
            bool isPartOfCombo,
            string comment,
            string allergens,
            string allergenCodes
        ) : base(item.Id, Guid.Empty, guestId,
            item.GetName(), comment, 0, 0, 0, null, true, item.CookingPlace.Id, item.CookingPlace.Name,
            item.CookingPlaceType.Id, item.CookingPlaceType.Name, item.PrimaryComponent.Category?.Name, item.PrimaryComponent.Dish.Parent?.Name, 0, 0, 0, 0, null, isPartOfCombo, false, false, allergens, allergenCodes, String.Empty)
        {
            // Only the common modifiers are attached here. They are parented to the compound item,
            // marked as part of a compound, and their hidden flag is judged against the item's
            // total amount.
            Modifiers = item.CommonModifiers.Select(cb => new DeliveryOrderItemModifierInfo(cb, item.Id, categorizedDiscounts, guestId, orderPrices, isPartOfCombo, true, cb.IsModifierThatMustBeHidden(item.GetAmount(), DefaultAmountHelper.GetDefaultAmount(cb, item)), cb.GetCookingPlace(), cb.GetCookingPlaceType(), ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Name).Distinct().JoinWithComma()
                            , ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Code).Distinct().JoinWithComma(), cb.GetBinding().Case<IProduct>(
                                x => x.Product,
                                x => x.Product
                              ).GetFoodValue(item.ProductSize))
                            ).ToList();
        }

        /// <summary>
        /// Component row under a compound header: unlike the second constructor, it marks the row
        /// as part of a compound, passes no comment, and carries only the component's own
        /// modifiers.
        /// </summary>
        public DeliveryOrderItemInfo(
            ICompoundOrderItem item,
            ICompoundItemComponent compoundItemComponent,
            ICollection<IAppliedDiscountItem> categorizedDiscounts,
            Guid guestId,
            IOrderPrices orderPrices,
            bool isPartOfCombo,
            string allergens,
            string allergenCodes,
            Brarovo.CashServer.Services.Data.FoodValue foodValue
        ) : base(compoundItemComponent, Guid.Empty, categorizedDiscounts, guestId, true, orderPrices, isPartOfCombo, true, false,
            item.CookingPlace, item.CookingPlaceType, null, allergens, allergenCodes, foodValue)
        {
            // Each modifier is parented to the component id and judged against the component
            // amount, while its food value still uses the compound item's size.
            Modifiers = compoundItemComponent.Modifiers.Select(cb => new DeliveryOrderItemModifierInfo(cb, compoundItemComponent.Id, categorizedDiscounts, guestId, orderPrices, isPartOfCombo, true, cb.IsModifierThatMustBeHidden(compoundItemComponent.Amount, DefaultAmountHelper.GetDefaultAmount(cb, compoundItemComponent)), cb.GetCookingPlace(), cb.GetCookingPlaceType(), ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Name).Distinct().JoinWithComma()
                            , ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(cb.Dish.Id).Select(ag => ag.Code).Distinct().JoinWithComma(), cb.GetBinding().Case<IProduct>(
                                x => x.Product,
                                x => x.Product
                              ).GetFoodValue(item.ProductSize))
                            ).ToList();
        }
    }
}
