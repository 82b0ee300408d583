/*
 * Builds the move-dishes entry for a time-pay service line and keeps it current. The public Update
 * looks the service item up again by its stored id in a fresh order. The private Update then
 * recomputes the total price, the running state, the time to show and the rate schedule snapshots.
 * TimePayItem calls the public Update before reading these values, so they match the moment it
 * passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest {
	internal sealed class TimePayEntry : DishEntryBase {
		private readonly Guid id;
		private readonly string name;
		private readonly bool hasDiscounts;
		private readonly List<RateScheduleEntry> rateScheduleEntries = new List<RateScheduleEntry>();

		public override string Name => name;

		public override bool HasDiscounts => hasDiscounts;

		public bool IsRunning { get; private set; }

		public decimal Price { get; private set; }

		public TimeSpan TimeToShow { get; private set; }

		public IReadOnlyCollection<RateScheduleEntry> RateScheduleEntries => rateScheduleEntries;

		/// <summary>
		/// The base gets a price of 0 and the item's whole, undivided discount, or 0 when the item
		/// has none.
		/// </summary>
		public TimePayEntry(ITimePayServiceOrderItem item, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now)
			: base(item.Dish.Id, 0, discounts.GetOrDefault(item, 0), item.GuestId, 0) {
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (prices == null) throw new ArgumentNullException(nameof(prices));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));
			id = item.Id;
			name = item.GetLocalizedName();
			hasDiscounts = discounts.ContainsKey(item);
			// Values are filled before Link, using the same private Update that the refresh path
			// uses.
			Update(item, prices, discounts, now);
			Link(item);
		}

		/// <summary>
		/// A time-pay entry never merges with another entry.
		/// </summary>
		public override bool CanLink(DishEntryBase other) => false;

		public void Update(IBaseOrderEntity order, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now) {
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (prices == null) throw new ArgumentNullException(nameof(prices));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));
			// First throws if the order no longer holds a time-pay item with this id.
			var item = order.Items.OfType<ITimePayServiceOrderItem>().First(p => p.Id == id);
			Update(item, prices, discounts, now);
		}

		public override IDishItem CreateModel(IDishListItem parent, IDishItem splittedFrom = null) => new TimePayItem(this, parent, splittedFrom);

		private static TimeSpan GetTimeToShow(ITimePayServiceOrderItem item, DateTime now) {
			if (item == null) throw new ArgumentNullException(nameof(item));

			var elapsedTime = ServiceFactory.Instance.Orders.GetTotalElapsedTime(item, now);
			// With a time limit, the result is elapsed time minus the limit, so 40 minutes against
			// 60 gives minus 20. Without a limit, zero stays zero. Any other value goes through
			// CeilDuration with the schedule's minimum duration, its step and the common maximum.
			return item.TimeLimit != null
				       ? elapsedTime - item.TimeLimit.Value
				       : elapsedTime == TimeSpan.Zero
					         ? TimeSpan.Zero
					         : elapsedTime.CeilDuration(item.RateSchedule.MinimumDuration, item.RateSchedule.DurationStep, CommonConstants.MaximumTimePayServiceDuration);
		}

		private void Update(ITimePayServiceOrderItem item, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now) {
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (prices == null) throw new ArgumentNullException(nameof(prices));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));

			// The total is the service's own cost plus the cost of every rate entry, e.g. 50 + 100
			// + 30 = 180.
			Price = prices[item].Cost + item.RateScheduleEntries.Sum(p => prices[p].Cost);
			IsRunning = item.IsStarted();
			TimeToShow = GetTimeToShow(item, now);
			// Snapshots are rebuilt from the item's current rate entries on each update.
			rateScheduleEntries.Set(item.RateScheduleEntries.Select(p => new RateScheduleEntry(p, now, prices, discounts)).ToList());
		}
	}
}
