extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System.Collections.Generic;
using Brarovo.Data;
using ApiProductType = IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.ProductType;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The server's product type as V4's, as V5's converter does it (V4's Projector calls it).
	/// Kinds not listed throw KeyNotFoundException.
	/// </summary>
	internal static class ProductExtensions
	{
		private static readonly IDictionary<ProductType, ApiProductType> ServerProductTypeToApiProductType = new Dictionary<ProductType, ApiProductType>
		{
			{ProductType.GOODS, ApiProductType.Goods},
			{ProductType.DISH, ApiProductType.Dish},
			{ProductType.PREPARED, ApiProductType.Nonmarkable},
			{ProductType.MODIFIER, ApiProductType.Modifier},
			{ProductType.OUTER, ApiProductType.Discount},
			{ProductType.SERVICE, ApiProductType.Service},
			{ProductType.RATE, ApiProductType.Rate},
			{ProductType.PETROL, ApiProductType.Event}
		};

		public static ApiProductType ToApiProductType(this ProductType productType) => ServerProductTypeToApiProductType[productType];
	}
}
