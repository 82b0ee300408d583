/*
 * Bit flags for service kinds; None is 0, and All combines the three bits 1, 2 and 4 into 7.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	[Flags]
	public enum KitchenServiceTypeFilter
	{
		None = 0,
		Common = 1,
		DeliveryByCourier = 1 << 1,
		DeliveryPickup = 1 << 2,
		All = Common | DeliveryByCourier | DeliveryPickup
	}
}
