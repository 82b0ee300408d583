/*
 * Builds the sticker models printed for a delivery order. Create expands each product and each
 * separately printed modifier into one sticker per requested copy. It numbers them in a single
 * sequence across both groups, so every sticker carries its position and the overall total.
 * Prices, discounts and taxes are computed once per order and handed to every sticker. The filter
 * helpers decide which modifiers show under a product, a compound or a compound component, and
 * GetModifierString formats one modifier line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Cheques;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
	internal partial class DeliverySticker
	{
		#region Public properties
		public DataModels.DeliveryStickerPrimaryItem PrimaryItem { get; }
		public DataModels.DeliveryStickerSecondaryItem SecondaryItem { get; }
		public DataModels.DeliveryStickerProperties Properties { get; }
		public DataModels.DeliveryStickerModifier SeparateModifier { get; }
		public IRestaurantSection CookingPlace { get; }
		#endregion

		#region Private static properties

		/// <summary>
		/// Resolves the shared ServiceFactory instance on every access rather than caching it in
		/// the sticker.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		#endregion

		internal static IEnumerable<DeliverySticker> Create(
			IDeliveryOrder order,
			IReadOnlyCollection<Tuple<ICookingOrderItem, DeliveryStickerData>> productsToPrintWithChequeData,
			IReadOnlyCollection<Tuple<ICookingOrderItem, IChoiceBindingEntry, DeliveryStickerData>>
				separateModifiersWithChequeData)
		{
			if (productsToPrintWithChequeData == null)
			{
				throw new ArgumentNullException(nameof(productsToPrintWithChequeData));
			}
			if (separateModifiersWithChequeData == null)
			{
				throw new ArgumentNullException(nameof(separateModifiersWithChequeData));
			}

			// These three results are computed once for the whole order and shared by all
			// stickers. Taxes take both the prices and the discounts, so this order of steps is
			// needed.
			var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
			var orderDiscounts = Services.Discounts.GetAvailableAppliedDiscountItems(order, new List<IAppliedDiscountItem>(), null).ToList();
			var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, orderDiscounts);

			// Counts stickers, not items. Example: products with 3 and 1 copies plus one modifier
			// with 2 copies give productStickers 4 and modifiersStickers 2, a total of 6.
			var productStickers = productsToPrintWithChequeData.Sum(tuple => tuple.Item2.CopiesCount);
			var modifiersStickers = separateModifiersWithChequeData.Sum(tuple => tuple.Item3.CopiesCount);

			// Products come first and are numbered 1 to 4 in the example above. Modifiers continue
			// from productStickers + i + 1, giving 5 and 6, and each sticker gets total 6. Product
			// stickers pass null as the modifier, and ToList builds all stickers eagerly.
			return
				productsToPrintWithChequeData.SelectMany(item => Enumerable.Repeat(item, item.Item2.CopiesCount))
					.Select((item, i) => new DeliverySticker(
						order,
						item.Item1,
						null,
						orderPrices,
						orderDiscounts,
						orderTaxes,
						i + 1,
						productStickers + modifiersStickers,
						item.Item2.CookingPlace))
					.Concat(separateModifiersWithChequeData.SelectMany(item => Enumerable.Repeat(item, item.Item3.CopiesCount))
						.Select((tuple, i) => new DeliverySticker(
							order,
							tuple.Item1,
							tuple.Item2,
							orderPrices,
							orderDiscounts,
							orderTaxes,
							productStickers + i + 1,
							productStickers + modifiersStickers,
							tuple.Item3.CookingPlace))).ToList();
		}

		/// <summary>
		/// Drops a deleted modifier, and one that is not cooked with the main dish and has a
		/// different cooking place type than its parent. A modifier without a parent group is kept;
		/// otherwise its visibility depends on the parent amount and the default amount.
		/// </summary>
		private static bool ModifiersFilterForProducts(IChoiceBindingEntry modifier, IProductOrderItem parentProduct)
		{
			if (modifier.IsDeleted() ||
				(!modifier.Dish.CookWithMainDish &&
				modifier.Dish.CookingPlaceType != parentProduct.CookingPlaceType))
			{
				return false;
			}
			if (modifier.ParentGroupModifer == null)
			{
				return true;
			}
			var defaultAmount = modifier.GetDefaultAmount(parentProduct);
			return !modifier.IsModifierThatMustBeHidden(parentProduct.Amount, defaultAmount);
		}

		/// <summary>
		/// Uses the same rule as for products, but compares against the primary component's amount.
		/// </summary>
		private static bool ModifiersFilterForCompounds(IChoiceBindingEntry modifier, ICompoundOrderItem parentProduct)
		{
			if (modifier.IsDeleted() ||
				(!modifier.Dish.CookWithMainDish &&
				modifier.Dish.CookingPlaceType != parentProduct.CookingPlaceType))
			{
				return false;
			}
			if (modifier.ParentGroupModifer == null)
			{
				return true;
			}
			var defaultAmount = modifier.GetDefaultAmount(parentProduct);
			return !modifier.IsModifierThatMustBeHidden(parentProduct.PrimaryComponent.Amount, defaultAmount);
		}

		/// <summary>
		/// The parent's cooking place type is passed in separately, since the rule compares against
		/// it rather than reading it from the component.
		/// </summary>
		private static bool ModifiersFilterForComponents(
			IChoiceBindingEntry modifier,
			ICompoundItemComponent parentProduct,
			ICookingPlaceType parentCookingPlaceType)
		{
			if (modifier.IsDeleted() ||
				(!modifier.Dish.CookWithMainDish &&
				modifier.Dish.CookingPlaceType != parentCookingPlaceType))
			{
				return false;
			}
			if (modifier.ParentGroupModifer == null)
			{
				return true;
			}
			var defaultAmount = modifier.GetDefaultAmount(parentProduct);
			return !modifier.IsModifierThatMustBeHidden(parentProduct.Amount, defaultAmount);
		}

		private static string GetModifierString(IChoiceBindingEntry modifier, decimal parentAmount, bool useBalanceForSell)
		{
			// An independent modifier prints its own amount as "+amount". Unless useBalanceForSell
			// is set, it also gets a localized suffix carrying the parent amount.
			if (modifier.IsAmountIndependentOfParentAmount())
			{
				var independentString = useBalanceForSell
					? String.Empty
					: String.Format(ChequeLocalResources.IndependentModifierAmountForFormat, parentAmount.FormatAmount());
				return modifier.GetEntryName() + " +" + modifier.Amount.FormatAmount() + independentString;
			}
			// Gives the amount per parent unit: a modifier amount of 3 on parent amount 2 prints
			// "x1.5". A parentAmount of zero makes this decimal division throw.
			var modifierAmount = modifier.Amount / parentAmount;

			// Equals on decimals compares values, so 1.0m counts as one and prints only the name.
			return Equals(modifierAmount, decimal.One)
				? modifier.GetEntryName()
				: modifier.GetEntryName() + " x" + modifierAmount.FormatAmount();
		}
	}
}
