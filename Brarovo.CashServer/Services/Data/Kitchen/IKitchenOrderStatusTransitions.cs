/*
 * Five nullable timestamps, one for each order stage from waiting to served.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenOrderStatusTransitions
	{
		DateTime? WaitingTime { get; }
		DateTime? CookingTime { get; }
		DateTime? ReadyTime { get; }
		DateTime? PackedTime { get; }
		DateTime? ServedTime { get; }
	}
}
