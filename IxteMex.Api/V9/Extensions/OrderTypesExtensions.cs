/*
 * Builds API order service type flags from the server's flags, setting one API bit for each
 * recognised server bit.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V9.Extensions
{
	internal static class OrderTypesExtensions
	{
		public static OrderServiceTypes ToApiOrderServiceTypes(this Brarovo.CashServer.Services.Data.OrderServiceTypes source)
		{
			// Starts from None, so a source with none of the three recognised bits gives None;
			// Common becomes Regular, and any other bits are ignored.
			OrderServiceTypes result = OrderServiceTypes.None;
			if(source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.Common))
				result |= OrderServiceTypes.Regular;
			if(source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.PreOrder))
				result |= OrderServiceTypes.PreOrder;
			if(source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryOrder))
				result |= OrderServiceTypes.DeliveryOrder;
			return result;
		}
	}
}
