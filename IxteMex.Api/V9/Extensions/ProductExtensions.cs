extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using ProductType = Brarovo.Data.ProductType;
using FoodValue = IxteMexApiV9::IxteMex.Api.Data.Assortment.FoodValue;
using FoodValueComponent = IxteMexApiV9::IxteMex.Api.Data.Assortment.FoodValueComponent;

namespace IxteMex.Api.V9.Extensions
{
	internal static class ProductExtensions
	{
		/// <summary>
		/// Must contain every server product type reaching ToApiProductType, since lookup has no
		/// fallback.
		/// </summary>
		private static readonly Dictionary<ProductType, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType> ServerProductTypeToApiProductType;

		static ProductExtensions()
		{
			ServerProductTypeToApiProductType = new Dictionary<ProductType, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType>
				{
					{ ProductType.GOODS, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Goods },
					{ ProductType.DISH, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Dish },
					{ ProductType.PREPARED, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Semifinished },
					{ ProductType.MODIFIER, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier },
					{ ProductType.OUTER, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.ExternalMenuItem },
					{ ProductType.SERVICE, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Service },
					{ ProductType.RATE, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Rate },
					{ ProductType.PETROL, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Fuel },
				};
		}

		public static IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType ToApiProductType(this ProductType productType, IProduct product)
		{
			// Purchase products always map to Package regardless of their server type, and are
			// checked before the dictionary.
			if (product.IsForPurchase)
				return IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Package;

			// Throws KeyNotFoundException for a product type absent from the map.
			return ServerProductTypeToApiProductType[productType];
		}

		public static bool CalculateCanSetOpenPrice(this IProduct product)
		{
			// Modifiers never report open price, even when the product flag is set.
			return product.Type != ProductType.MODIFIER && product.CanSetOpenPrice;
		}

		/// <summary>
		/// Null input gives null; null components stay null instead of an empty list.
		/// </summary>
		public static FoodValue ToApiFoodValue(this Brarovo.CashServer.Services.Data.FoodValue foodValue)
		{
			if (foodValue == null)
			{
				return null;
			}

			var result = new FoodValue
			{
				Fat = foodValue.GetFat(),
				Protein = foodValue.GetProtein(),
				Carbohydrate = foodValue.GetCarbohydrate(),
				Caloricity = foodValue.Caloricity,
				Components = foodValue.Components?
					.Select(x =>
				{
					var item = new FoodValueComponent();
					item.NutritionComponentId = x.NutritionComponentId;
					item.Amount = x.Amount;
					item.Priority = x.Priority;
					return item; })
						.ToList()
			};
			return result;
		}
	}
}
