/*
 * Records one finished kitchen item as an immutable cooking event: its four processing start
 * times, its actual ready and serve times, and estimates of both. Three public constructors, for
 * product items, modifier items and compound-item components, each gather the dish, amount, event
 * ids and merged public external data. Each then hands off to one private constructor that
 * validates the item and copies its timestamps. The event id is the supplied cooking event id, or
 * the item's id when that is empty. ConvertTo later turns the stored fields into the
 * Brarovo.Data.ItemCookingEvent form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.Events.Server
{
	public sealed class ItemCookingEvent : BrarovoEvent, IRmsCompatible<Brarovo.Data.ItemCookingEvent>
	{
		private readonly Guid saleItemId;
		private readonly Guid orderId;
		private readonly Int32 serveNumber;
		private readonly IProduct dish;
		private readonly Decimal amount;
		private readonly DateTime startCooking1Time;
		private readonly DateTime startCooking2Time;
		private readonly DateTime startCooking3Time;
		private readonly DateTime startCooking4Time;
		private readonly DateTime readyEstimatedTime;
		private readonly DateTime readyTime;
		private readonly DateTime feedEstimatedTime;
		private readonly DateTime feedTime;
		private readonly Dictionary<String, String> publicExternalData;

		/// <summary>
		/// Merges public external data from every public entry of the item plus each public order
		/// entry whose key the item lacks entirely, so the item's value wins on a shared key. A key
		/// the item holds only as a non-public entry still blocks the order's public entry.
		/// </summary>
		public ItemCookingEvent(IKitchenOrder order, IKitchenOrderProductItem item, Int32 serveGroupNumber, DateTime estimatedCookingCompleteTime, TimeSpan timeToServe, Guid itemSaleEventId, Guid cookingEventId) :
			this(order, item, serveGroupNumber, estimatedCookingCompleteTime, timeToServe, itemSaleEventId, item.Dish, item.Amount, cookingEventId,
				item.ExternalData.Where(ed => ed.Value.IsPublic).Concat(order.ExternalData.Where(ed => ed.Value.IsPublic && !item.ExternalData.ContainsKey(ed.Key)))
					.ToDictionary(key => key.Key, value => value.Value.Data)) { }

		public ItemCookingEvent(IKitchenOrder order, IKitchenOrderModifierItem item, Int32 serveGroupNumber, DateTime estimatedCookingCompleteTime, TimeSpan timeToServe, Guid itemSaleEventId, Guid cookingEventId) :
			this(order, item, serveGroupNumber, estimatedCookingCompleteTime, timeToServe, itemSaleEventId, item.Dish, item.Amount, cookingEventId,
				item.ExternalData.Where(ed => ed.Value.IsPublic).Concat(order.ExternalData.Where(ed => ed.Value.IsPublic && !item.ExternalData.ContainsKey(ed.Key)))
					.ToDictionary(key => key.Key, value => value.Value.Data)) { }

		/// <summary>
		/// Takes the sale event id, dish, amount and cooking event id from the component, but the
		/// external data from the containing item and order.
		/// </summary>
		public ItemCookingEvent(IKitchenOrder order, IKitchenOrderItem item, IKitchenCompoundItemComponent compoundComponent, Int32 serveGroupNumber, DateTime estimatedCookingCompleteTime,
			TimeSpan timeToServe) :
				this(order, item, serveGroupNumber, estimatedCookingCompleteTime, timeToServe, compoundComponent.ItemSaleEventId, compoundComponent.Dish, compoundComponent.Amount,
					compoundComponent.ItemCookingEventId, item.ExternalData.Where(ed => ed.Value.IsPublic).Concat(order.ExternalData.Where(ed => ed.Value.IsPublic && !item.ExternalData.ContainsKey(ed.Key)))
						.ToDictionary(key => key.Key, value => value.Value.Data))
		{
		}

		/// <summary>
		/// The base call runs GetEventId before any check here, so a null item fails there first.
		/// The item must be Processed and carry all four processing start times, a completion time
		/// and a serve time; otherwise an ArgumentException is thrown.
		/// </summary>
		private ItemCookingEvent(IKitchenOrder order, IKitchenOrderItem item, Int32 serveGroupNumber, DateTime estimatedCookingCompleteTime, TimeSpan timeToServe, Guid itemSaleEventId, IProduct dish, Decimal amount, Guid cookingEventId, Dictionary<String, String> publicExternalData) : base(GetEventId(item, cookingEventId))
		{
			if (order == null)
				throw new ArgumentNullException("order");

			if (item == null)
				throw new ArgumentNullException("item");

			if (dish == null)
				throw new ArgumentNullException("dish");

			if (item.ProcessingStatus != ProductProcessingStatus.Processed)
				throw new ArgumentException(String.Format("Cannot item in processing status {0}", item.ProcessingStatus));

			if (item.Processing1BeginTime == null)
				throw new ArgumentException("Processing1BeginTime cannot be null", "item");
			
			if (item.Processing2BeginTime == null)
				throw new ArgumentException("Processing2BeginTime cannot be null", "item");

			if (item.Processing3BeginTime == null)
				throw new ArgumentException("Processing3BeginTime cannot be null", "item");

			if (item.Processing4BeginTime == null)
				throw new ArgumentException("Processing4BeginTime cannot be null", "item");

			if (item.ProcessingCompletedTime == null)
				throw new ArgumentException("ProcessingCompletedTime cannot be null", "item");
			
			if (item.ServeTime == null)
				throw new ArgumentException("ServeTime cannot be null", "item");

			ValidateArgsAndGetKitchenItemServeTime(order, item);

			startCooking1Time = item.Processing1BeginTime.Value;
			startCooking2Time = item.Processing2BeginTime.Value;
			startCooking3Time = item.Processing3BeginTime.Value;
			startCooking4Time = item.Processing4BeginTime.Value;
			readyEstimatedTime = estimatedCookingCompleteTime;
			readyTime = item.ProcessingCompletedTime.Value;
			// Estimated serve time is the estimated completion plus the serve delay; for example,
			// a 12:00 ready estimate plus a 10-minute timeToServe gives 12:10.
			feedEstimatedTime = estimatedCookingCompleteTime + timeToServe;
			feedTime = item.ServeTime.Value;

			saleItemId = itemSaleEventId;
			orderId = order.BaseOrderId;
			serveNumber = serveGroupNumber;
			this.dish = dish;
			this.amount = amount;
			this.publicExternalData = publicExternalData;
		}

		/// <summary>
		/// Throws for a null order or item, or for an item lacking a completion time or a serve
		/// time, and returns nothing.
		/// </summary>
		private static void ValidateArgsAndGetKitchenItemServeTime(IKitchenOrder order, IKitchenOrderItem item)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			if (item == null)
				throw new ArgumentNullException("item");

			if (item.ProcessingCompletedTime == null)
				throw new ArgumentException("Processing of item not completed");

			if (item.ServeTime == null)
				throw new ArgumentException("Item not served");
		}

		/// <summary>
		/// An empty cooking event id falls back to the item's own id, so an event built without one
		/// reuses the item id; any other value is used unchanged.
		/// </summary>
		private static Guid GetEventId(IKitchenOrderItem eventItem, Guid cookingEventId)
		{
			if (eventItem == null)
				throw new ArgumentNullException("eventItem");

			return cookingEventId == Guid.Empty ? eventItem.Id : cookingEventId;
		}

		public Brarovo.Data.ItemCookingEvent ConvertTo()
		{
			// dish is cast to Product, so an IProduct of any other type throws
			// InvalidCastException here.
			var result = new Brarovo.Data.ItemCookingEvent(
				id: Id,
				saleItemId: saleItemId,
				orderId: orderId,
				serveNumber: serveNumber,
				dish: ((Product)dish).NullSafeConvertTo(),
				amount: amount,
				startCooking1Time: startCooking1Time,
				startCooking2Time: startCooking2Time,
				startCooking3Time: startCooking3Time,
				startCooking4Time: startCooking4Time,
				readyEstimatedTime: readyEstimatedTime,
				readyTime: readyTime,
				feedEstimatedTime: feedEstimatedTime,
				feedTime: feedTime);
			// Copies the merged public external data into the result's PublicExternalData
			// collection.
			result.PublicExternalData.AddRange(publicExternalData);
			return result;
		}
	}
}
