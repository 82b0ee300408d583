/*
 * Holds five optional timestamps for a kitchen order's status changes and converts them to an
 * immutable IKitchenOrderStatusTransitions, with caching. Each setter ignores an unchanged value
 * and otherwise calls Invalidate. Invalidate clears the cache and forwards to Parent when one is
 * set.
 */
using System;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen
{
	public sealed class KitchenOrderStatusTransitionsBuilder : IEntityBuilder
	{
		private DateTime? waitingTime;

		public DateTime? WaitingTime
		{
			get { return waitingTime; }
			set
			{
				if (waitingTime == value) {
					return;
				}
				waitingTime = value;
				Invalidate();
			}
		}

		private DateTime? cookingTime;

		public DateTime? CookingTime
		{
			get { return cookingTime; }
			set
			{
				if (cookingTime == value) {
					return;
				}
				cookingTime = value;
				Invalidate();
			}
		}

		private DateTime? readyTime;

		public DateTime? ReadyTime
		{
			get { return readyTime; }
			set
			{
				if (readyTime == value) {
					return;
				}
				readyTime = value;
				Invalidate();
			}
		}

		private DateTime? packedTime;

		public DateTime? PackedTime
		{
			get { return packedTime; }
			set
			{
				if (packedTime == value) {
					return;
				}
				packedTime = value;
				Invalidate();
			}
		}

		private DateTime? servedTime;

		public DateTime? ServedTime
		{
			get { return servedTime; }
			set
			{
				if (servedTime == value) {
					return;
				}
				servedTime = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Leaves all five times null and no cache, so the first conversion yields an item with no
		/// times recorded.
		/// </summary>
		public KitchenOrderStatusTransitionsBuilder() {}

		private IKitchenOrderStatusTransitions kitchenOrderStatusTransitions;

		public KitchenOrderStatusTransitionsBuilder(IKitchenOrderStatusTransitions kitchenOrderStatusTransitions)
		{
			if (kitchenOrderStatusTransitions == null) {
				throw new ArgumentNullException("kitchenOrderStatusTransitions");
			}
			// An immutable source becomes the cached result. A source that is a builder is not
			// cached, because it can still change.
			if (!(kitchenOrderStatusTransitions is IEntityBuilder)) {
				this.kitchenOrderStatusTransitions = kitchenOrderStatusTransitions;
			}
			waitingTime = kitchenOrderStatusTransitions.WaitingTime;
			cookingTime = kitchenOrderStatusTransitions.CookingTime;
			readyTime = kitchenOrderStatusTransitions.ReadyTime;
			packedTime = kitchenOrderStatusTransitions.PackedTime;
			servedTime = kitchenOrderStatusTransitions.ServedTime;
		}

		/// <summary>
		/// Set by the owning builder. While it is null, Invalidate only clears this object's own
		/// cache.
		/// </summary>
		public IEntityBuilder Parent { get; set; }

		public void Invalidate()
		{
			kitchenOrderStatusTransitions = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}

		public IKitchenOrderStatusTransitions ToKitchenOrderStatusTransitions()
		{
			// For example, setting ReadyTime to the value it already holds keeps the cached
			// instance. Setting a different value clears the cache, so this call then builds a
			// fresh item.
			return kitchenOrderStatusTransitions ?? (kitchenOrderStatusTransitions = new KitchenOrderStatusTransitions(
				WaitingTime,
				CookingTime,
				ReadyTime,
				PackedTime,
				ServedTime));
		}
	}
}
