extern alias IxteMexApiV7;
using ApiOrderServiceTypes = IxteMexApiV7::IxteMex.Api.Data.Organization.OrderServiceTypes;
using CashServerOrderServiceTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;

namespace IxteMex.Api.V7.Extensions
{
	internal static class OrderTypesExtensions
	{
		public static ApiOrderServiceTypes ToApiOrderServiceTypes(this CashServerOrderServiceTypes source)
		{
			// Each flag is checked on its own, so combined services keep all their bits; example:
			// Common | DeliveryPickup gives the same two API flags. Any other server bits
			// are dropped.
			var result = ApiOrderServiceTypes.NONE;

			if (source.HasFlag(CashServerOrderServiceTypes.Common))
				result |= ApiOrderServiceTypes.TABLE_SERVICE;

			if (source.HasFlag(CashServerOrderServiceTypes.DeliveryByCourier))
				result |= ApiOrderServiceTypes.DELIVERY_SERVICE;

			if (source.HasFlag(CashServerOrderServiceTypes.DeliveryPickup))
				result |= ApiOrderServiceTypes.TAKEOUT_SERVICE;

			return result;
		}
	}
}
