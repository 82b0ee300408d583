/*
 * Maps server product types onto the API product types. It also exposes a VAT percent lookup for
 * server products, which goes through the price list of the global ServiceFactory instance.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.V5.Extensions
{
	using Data = IxteMexApiV5::IxteMex.Api.V5.Data;

	internal static class ProductExtensions
	{
		/// <summary>
		/// Several entries rename rather than copy: PREPARED becomes Nonmarkable, OUTER becomes
		/// Discount and PETROL becomes Event, so the API name cannot be read back as the server
		/// name.
		/// </summary>
		private static readonly IDictionary<ProductType, IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ProductType> ServerProductTypeToApiProductType = new Dictionary<ProductType, Data.Assortment.ProductType>
		{
			{ProductType.GOODS, Data.Assortment.ProductType.Goods},
			{ProductType.DISH, Data.Assortment.ProductType.Dish},
			{ProductType.PREPARED, Data.Assortment.ProductType.Nonmarkable},
			{ProductType.MODIFIER, Data.Assortment.ProductType.Modifier},
			{ProductType.OUTER, Data.Assortment.ProductType.Discount},
			{ProductType.SERVICE, Data.Assortment.ProductType.Service},
			{ProductType.RATE, Data.Assortment.ProductType.Rate},
			{ProductType.PETROL, Data.Assortment.ProductType.Event}
		};

		/// <summary>
		/// The product's VAT percent by its tax category (null without one), as V7's Projector reads it.
		/// </summary>
		public static decimal? GetTaxPercent(this Brarovo.CashServer.Services.Data.IProduct product) =>
			Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList.GetTaxCategory(product, null, null, null)?.VatPercent;

		/// <summary>
		/// Direct indexing means that a product type missing from the table throws
		/// KeyNotFoundException.
		/// </summary>
		public static IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ProductType ToApiProductType(this ProductType productType) => ServerProductTypeToApiProductType[productType];
	}
}
