/*
 * Represents one modifier row of a delivery order item in a cheque report and adds no members of
 * its own; all its data goes through the DeliveryOrderEntryInfo base.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryOrderItemModifierInfo : DeliveryOrderEntryInfo
    {
        /// <summary>
        /// The base receives the dish's PrechequePrintable flag and a null comment; the caller
        /// decides the parent id and the hidden flag.
        /// </summary>
        public DeliveryOrderItemModifierInfo(IChoiceBindingEntry modifier, Guid parentId, IEnumerable<IAppliedDiscountItem> categorizedDiscounts, Guid guestId, IOrderPrices orderPrices, bool isPartOfCombo, bool isPartOfCompound, bool hideBecauseOfDefaultAmount, IRestaurantSection cookingPlace, ICookingPlaceType cookingPlaceType, string allergens, string allergenCodes, FoodValue foodValue) 
            : base(modifier, parentId, categorizedDiscounts, guestId, modifier.Dish.PrechequePrintable, orderPrices, isPartOfCombo, isPartOfCompound, hideBecauseOfDefaultAmount, cookingPlace, cookingPlaceType, null, allergens, allergenCodes, foodValue)
        {
        }
    }
}
