/*
 * Converts the server's order service type into the API OrderServiceType through a three-entry
 * table. Any other value throws KeyNotFoundException from the indexer.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using CashServerOrderTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;

namespace IxteMex.Api.V5.Extensions
{
	internal static class OrderTypeExtensions
	{
		/// <summary>
		/// Common orders are reported as DineIn, courier delivery as Delivery, and delivery pickup
		/// as TakeOut.
		/// </summary>
		private static readonly Dictionary<CashServerOrderTypes, OrderServiceType> ServerOrderServiceTypeToApiOrderServiceType = new Dictionary<CashServerOrderTypes, OrderServiceType>
			{
				{ CashServerOrderTypes.Common, OrderServiceType.DineIn },
				{ CashServerOrderTypes.DeliveryByCourier, OrderServiceType.Delivery },
				{ CashServerOrderTypes.DeliveryPickup, OrderServiceType.TakeOut }
			};

		public static OrderServiceType ToApiOrderServiceType(this CashServerOrderTypes orderServiceType) => ServerOrderServiceTypeToApiOrderServiceType[orderServiceType];
	}
}
