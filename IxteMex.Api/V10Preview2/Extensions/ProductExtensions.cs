/*
 * Converts server product data to API form. Types are mapped through a fixed table, with bought-in
 * products overriding the table, and food values are copied into API objects together with their
 * nutrition components. The open-price flag is recomputed so that modifiers never allow it.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using ProductType = IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductType;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class ProductExtensions
	{
		#region Methods

		/// <summary>
		/// A product bought in is always Package whatever its type; otherwise the type must be in
		/// ServerProductTypeToApiProductType or the lookup throws KeyNotFoundException.
		/// </summary>
		public static ProductType ToApiProductType(this Brarovo.Data.ProductType productType, IProduct product)
			=> product.IsForPurchase ? ProductType.Package : ServerProductTypeToApiProductType[productType];

		/// <summary>
		/// Modifiers never allow an open price, even when their own CanSetOpenPrice flag is set.
		/// Every other type just uses that flag.
		/// </summary>
		public static bool CalculateCanSetOpenPrice(this IProduct product)
			=> product.Type != Brarovo.Data.ProductType.MODIFIER && product.CanSetOpenPrice;

		/// <summary>
		/// Converts data <see cref="FoodValue"/> to <see cref="IxteMex.Api.Data.DataTransferObjects.FoodValue"/>.
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.FoodValue ToApiFoodValue(this FoodValue foodValue)
			=> foodValue == null? null : new IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.FoodValue
			{
				// Fat, protein and carbohydrate come from extension getters, while caloricity is
				// copied directly from the property.
				Fat = foodValue.GetFat(),
				Protein = foodValue.GetProtein(),
				Carbohydrate = foodValue.GetCarbohydrate(),
				Caloricity = foodValue.Caloricity,
				Components = foodValue.Components?.Select(x => new IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.FoodValueComponent
				{
					NutritionComponentId = x.NutritionComponentId,
					Amount = x.Amount,
					Priority = x.Priority
				}).ToList()
			};
		#endregion

		#region Fields

		/// <summary>
		/// Covers eight server product types. Any other type reaching ToApiProductType on a product
		/// that is not for purchase throws KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<Brarovo.Data.ProductType, ProductType> ServerProductTypeToApiProductType
			= new Dictionary<Brarovo.Data.ProductType, ProductType>
			{
				{ Brarovo.Data.ProductType.GOODS,     ProductType.Goods },
				{ Brarovo.Data.ProductType.DISH,      ProductType.Dish },
				{ Brarovo.Data.ProductType.PREPARED,  ProductType.Semifinished },
				{ Brarovo.Data.ProductType.MODIFIER,  ProductType.Modifier },
				{ Brarovo.Data.ProductType.OUTER,     ProductType.ExternalMenuItem },
				{ Brarovo.Data.ProductType.SERVICE,   ProductType.Service },
				{ Brarovo.Data.ProductType.RATE,      ProductType.Rate },
				{ Brarovo.Data.ProductType.PETROL,    ProductType.Fuel }
			};
		#endregion
	}
}
