/*
 * Event that ties an order Guid to nullable timestamps for the waiting, cooking, ready, packed and
 * served stages. It also carries string key-value external data.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {
	public interface IOrderCookingEvent : IBrarovoEvent {
		Guid OrderId { get; set; }
		DateTime? WaitingTime { get; set; }
		DateTime? CookingTime { get; set; }
		DateTime? ReadyTime { get; set; }
		DateTime? PackedTime { get; set; }
		DateTime? ServedTime { get; set; }
		Dictionary<string, string> PublicExternalData { get; set; }
	}
}
