extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System.Collections.Generic;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using CashServerOrderTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The server's order service type as V4's, as V5's converter does it (V4's Projector calls it).
	/// Any other value throws KeyNotFoundException.
	/// </summary>
	internal static class OrderTypeExtensions
	{
		private static readonly Dictionary<CashServerOrderTypes, OrderServiceType> ServerOrderServiceTypeToApiOrderServiceType = new Dictionary<CashServerOrderTypes, OrderServiceType>
			{
				{ CashServerOrderTypes.Common, OrderServiceType.Common },
				{ CashServerOrderTypes.DeliveryByCourier, OrderServiceType.Delivery },
				{ CashServerOrderTypes.DeliveryPickup, OrderServiceType.TakeOut }
			};

		public static OrderServiceType ToApiOrderServiceType(this CashServerOrderTypes orderServiceType) => ServerOrderServiceTypeToApiOrderServiceType[orderServiceType];
	}
}
