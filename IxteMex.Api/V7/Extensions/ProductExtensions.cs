/*
 * Maps server product types to the API's assortment types and decides whether a product allows an
 * open price. Both methods read properties of the product instance, which override or restrict the
 * plain type value.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;

using AssortmentProductType = IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType;
using DataProductType = Brarovo.Data.ProductType;

namespace IxteMex.Api.V7.Extensions
{
	internal static class ProductExtensions
	{
		private static readonly Dictionary<DataProductType, AssortmentProductType> ServerProductTypeToApiProductType = new Dictionary<DataProductType, AssortmentProductType>
		{
			{ DataProductType.GOODS, AssortmentProductType.GOODS },
			{ DataProductType.DISH, AssortmentProductType.DISH },
			{ DataProductType.PREPARED, AssortmentProductType.PREPARED},
			{ DataProductType.MODIFIER, AssortmentProductType.MODIFIER },
			{ DataProductType.OUTER, AssortmentProductType.OUTER },
			{ DataProductType.SERVICE, AssortmentProductType.SERVICE },
			{ DataProductType.RATE, AssortmentProductType.RATE },
			{ DataProductType.PETROL, AssortmentProductType.PETROL },
		};

		public static AssortmentProductType ToApiProductType(this DataProductType productType, Brarovo.CashServer.Services.Data.IProduct product)
		{
			// A product flagged IsForPurchase is reported as SERTIFICATE whatever its type. Only
			// otherwise is the table consulted, and an unlisted type throws KeyNotFoundException.
			if (product.IsForPurchase)
				return AssortmentProductType.SERTIFICATE;

			return ServerProductTypeToApiProductType[productType];
		}

		/// <summary>
		/// Используйте, только если передан экземпляр <see cref="Brarovo.CashServer.Services.Data.Product"/> (например, при работе c <see cref="IxteMex.Api.Data.Orders.ProductAddItemEventArgs"/>), не используйте этот метод при работе с конфигурацией.
		/// </summary>
		public static bool CalculateCanSetOpenPrice(this Brarovo.CashServer.Services.Data.IProduct product)
		{
			// Modifiers never get an open price, even when their own CanSetOpenPrice flag is set.
			if (product.Type == DataProductType.MODIFIER)
				return false;

			return product.CanSetOpenPrice;
		}
	}
}
