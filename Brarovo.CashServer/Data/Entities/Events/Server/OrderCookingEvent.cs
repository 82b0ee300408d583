/*
 * Cooking-progress event for one kitchen order, built from the order's status transition times and
 * public external data. It converts to the RMS OrderCookingEvent type and formats itself with
 * times as HH:mm:ss.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.Events.Server
{
	public sealed class OrderCookingEvent : BrarovoEvent, IOrderCookingEvent, IRmsCompatible<Brarovo.Data.OrderCookingEvent>
	{
		public Guid OrderId { get; set; }
		public DateTime? WaitingTime { get; set; }
		public DateTime? CookingTime { get; set; }
		public DateTime? ReadyTime { get; set; }
		public DateTime? PackedTime { get; set; }
		public DateTime? ServedTime { get; set; }
		public DateTime Date { get; }

		public Dictionary<string, string> PublicExternalData { get; set; }

		public OrderCookingEvent(IKitchenOrder kitchenOrder)
			: base(Guid.NewGuid())
		{
			if (kitchenOrder == null)
				throw new ArgumentNullException("kitchenOrder");

			// BaseOrderId wins; RemoteOrderBaseOrderId is used only when BaseOrderId is empty, and
			// the constructor throws if both are empty.
			OrderId = kitchenOrder.BaseOrderId != Guid.Empty ? kitchenOrder.BaseOrderId : kitchenOrder.RemoteOrderBaseOrderId;
			if (OrderId == Guid.Empty)
				throw new ArgumentException("KitchenOrder must have valid BaseOrderId or RemoteOrderBaseOrderId", "kitchenOrder");

			var orderStatusTransitions = kitchenOrder.StatusTransitions;
			// Null StatusTransitions leaves every stage time null.
			WaitingTime = orderStatusTransitions?.WaitingTime;
			CookingTime = orderStatusTransitions?.CookingTime;
			ReadyTime = orderStatusTransitions?.ReadyTime;
			PackedTime = orderStatusTransitions?.PackedTime;
			ServedTime = orderStatusTransitions?.ServedTime;
			// Date is the latest stage that was reached, checked from served back to waiting. For
			// example, ready and cooking set but not packed or served gives ReadyTime. With no
			// times it falls back to the local current time.
			Date = ServedTime ?? PackedTime ?? ReadyTime ?? CookingTime ?? WaitingTime
				?? DateTime.Now;

			// Only entries flagged IsPublic are kept, mapped from key to their Data string.
			PublicExternalData =
				kitchenOrder.ExternalData
					.Where(ed => ed.Value.IsPublic)
					.ToDictionary(key => key.Key, value => value.Value.Data);
		}

		Brarovo.Data.OrderCookingEvent IRmsCompatible<Brarovo.Data.OrderCookingEvent>.ConvertTo()
		{
			var result = new Brarovo.Data.OrderCookingEvent(Id, OrderId, WaitingTime, CookingTime, ReadyTime, PackedTime, ServedTime);
			// The external data is copied into the RMS event only when at least one public entry
			// exists.
			if (this.PublicExternalData.Count > 0)
				result.PublicExternalData.AddRange(this.PublicExternalData);
			return result;
		}

		public override string ToString()
		{
			return $"{nameof(OrderCookingEvent)}(orderId={OrderId}, " +
				   $"waiting={WaitingTime?.ToString("HH:mm:ss") ?? "null"}, " +
				   $"cooking={CookingTime?.ToString("HH:mm:ss") ?? "null"}, " +
				   $"ready={ReadyTime?.ToString("HH:mm:ss") ?? "null"}, " +
				   $"packed={PackedTime?.ToString("HH:mm:ss") ?? "null"}, " +
				   $"served={ServedTime?.ToString("HH:mm:ss") ?? "null"})";
		}
	}
}
