/*
 * Describes one dish line of a delivery order for report templates: pricing, cooking place,
 * category and group, nutrition and allergen data, combo and compound flags, and the discounts
 * applied to it. The protected constructor turns a service order entry, its prices, discounts and
 * cooking place into flat values and hands them to the public constructor. It then fills Discounts
 * in an object initializer. Entries made through the public constructor keep the empty default
 * discount list. IsCombo is the only property with a setter, and all other state is fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Views.Cheques.Helper;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    [Serializable]
    public class DeliveryOrderEntryInfo
    {
        /// <summary>
        /// Defaults to an empty array so Discounts is never null when the public constructor is
        /// used; only the protected constructor replaces it.
        /// </summary>
        public IReadOnlyCollection<CategorizedDiscountInfo> Discounts { get; } = Array.Empty<CategorizedDiscountInfo>();

        public Guid Id { get; }

        /// <summary>
        /// ParentId and GuestId are passed in separately rather than read from the order item.
        /// </summary>
        public Guid ParentId { get; }

        public Guid GuestId { get; }

        public string Name { get; }

        public string Comment { get; }

        public decimal Amount { get; }

        public decimal Price { get; }

        public decimal Sum { get; }

        public string MeasuringUnitName { get; }

        public bool IsPrechequePrintable { get; }

        public Guid CookingPlaceId { get; }

        public string CookingPlaceName { get; }

        public Guid CookingPlaceTypeId { get; }

        public string CookingPlaceTypeName { get; }

        public string ProductCategoryName { get; }

        public string ParentGroupName { get; } // Группа, в которой лежит блюдо. Используется для формирования печатного счета.

        public decimal Fat { get; }

        public decimal Protein { get; }
        
        public decimal Carbohydrate { get; }
        
        public decimal Energy { get; }

        public string Description { get; }

        /// <summary>
        /// Settable after construction; DeliveryGuest leaves entries with this flag set out of its
        /// guest total.
        /// </summary>
        public bool IsCombo { get; set; }

        public bool IsPartOfCombo { get; }

        public bool IsPartOfCompound { get; }

        public bool HideBecauseOfDefaultAmount { get; }

        public string Allergens { get; }

        public string AllergenCodes { get; }

        public string Nutritions { get; }

        /// <summary>
        /// Price comes from the order price entry's Price and Sum from its Cost, both looked up by
        /// the order item. Fat, protein and carbohydrate go through FoodValue helpers, energy is
        /// Caloricity as is, and nutritions become a single string. Category and dish parent names
        /// fall back to null, while cookingPlace, cookingPlaceType and foodValue are dereferenced
        /// directly and must not be null.
        /// </summary>
        protected DeliveryOrderEntryInfo(
			IDishOrderEntry orderItem, 
			Guid parentId, 
			IEnumerable<IAppliedDiscountItem> categorizedDiscounts,
			Guid guestId,
			bool isPrechequePrintable,
			IOrderPrices orderPrices,
			bool isPartOfCombo,
			bool isPartOfCompound,
			bool hideBecauseOfDefaultAmount,
            Brarovo.CashServer.Services.Data.IRestaurantSection cookingPlace,
            Brarovo.CashServer.Services.Data.ICookingPlaceType cookingPlaceType,
            string comment,
			string allergens,
			string allergenCodes,
			Brarovo.CashServer.Services.Data.FoodValue foodValue)
			: this (
				orderItem.Id,
				parentId,
				guestId,
				orderItem.GetEntryName(),
                comment,
				orderItem.Amount,
				orderPrices[orderItem].Price,
				orderPrices[orderItem].Cost,
				orderItem.Dish.MeasuringUnit.Name,
				isPrechequePrintable, 
				cookingPlace.Id,
				cookingPlace.Name,
				cookingPlaceType.Id,
				cookingPlaceType.Name,
                orderItem.Category?.Name,
                orderItem.Dish.Parent?.Name,
                foodValue.GetFat(),
                foodValue.GetProtein(),
                foodValue.GetCarbohydrate(),
                foodValue.Caloricity,
                orderItem.Dish.Description,
                isPartOfCombo,
                isPartOfCompound,
                hideBecauseOfDefaultAmount,
				allergens,
				allergenCodes,
                ReportsHelper.GetNutritionsInString(foodValue))
				{
					// Discounts whose sum for this item is zero are dropped first. For each
					// remaining discount, the percent is worked out from the item's cost and
					// discount sum and rounded to a whole number by Math.Round. Math.Round sends
					// midpoints to the even neighbour, so 12.5 becomes 12 and 13.5 becomes 14.
					// ToList fixes the result at construction time.
					Discounts =
						categorizedDiscounts.Where(x => x.GetDiscountSumFor(orderItem) != 0).Select(cd => new CategorizedDiscountInfo(orderItem.Id,
						                                                                                       cd,
						                                                                                       Math
						                                                                                       	.
						                                                                                       	Round(
						                                                                                       		DiscountHelper.CalculateDiscountPercent(
						                                                                                       			orderPrices[
						                                                                                       				orderItem
						                                                                                       				]
						                                                                                       				.Cost,
						                                                                                       			cd.GetDiscountSumFor(orderItem))),
						                                                                                       cd.GetDiscountSumFor(orderItem))).ToList();
			  }

		/// <summary>
		/// Stores every value as given, with no null checks or defaults; Discounts stays at its
		/// empty default.
		/// </summary>
		public DeliveryOrderEntryInfo(Guid id, Guid parentId, Guid guestId, string name, string comment, decimal amount, decimal price, decimal sum,
            string measuringUnitName, bool isPrechequePrintable,
            Guid cookingPlaceId, string cookingPlaceName, Guid cookingPlaceTypeId, string cookingPlaceTypeName, string productCategoryName,
            string parentGroupName, decimal fat, decimal protein, decimal carbohydrate, decimal energy, string description, bool isPartOfCombo, bool isPartOfCompound,
            bool hideBecauseOfDefaultAmount, string allergens, string allergenCodes, string nutritions)
        {
            Id = id;
            ParentId = parentId;
            GuestId = guestId;
            Name = name;
            Comment = comment;
            Amount = amount;
            Price = price;
            Sum = sum;
            MeasuringUnitName = measuringUnitName;
            IsPrechequePrintable = isPrechequePrintable;
            CookingPlaceId = cookingPlaceId;
            CookingPlaceName = cookingPlaceName;
            CookingPlaceTypeId = cookingPlaceTypeId;
            CookingPlaceTypeName = cookingPlaceTypeName;
            ProductCategoryName = productCategoryName;
            ParentGroupName = parentGroupName;
            Fat = fat;
            Protein = protein;
            Carbohydrate = carbohydrate;
            Energy = energy;
            Description = description;
            IsPartOfCombo = isPartOfCombo;
            IsPartOfCompound = isPartOfCompound;
            HideBecauseOfDefaultAmount = hideBecauseOfDefaultAmount;
            Allergens = allergens;
            AllergenCodes = allergenCodes;
            Nutritions = nutritions;
		}
    }
}
