/*
 * Shows one time-pay service in the move-dishes view. On each update it refreshes the shared entry
 * against the given order and moment. It then copies the entry's price, running state and time to
 * show, and rebuilds the rate schedule rows as children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest {
	[DebuggerDisplay("{Id}: {Name}")]
	internal sealed class TimePayItem : DishItemBase<TimePayEntry>, ITimePayItem {
		private decimal price;

		public override decimal Price => price;

		public TimeSpan TimeToShow { get; private set; }

		public bool IsRunning { get; private set; }

		/// <summary>
		/// Time-pay items can never be split and never take fractional amounts.
		/// </summary>
		public override bool CanSplit => false;

		public override bool FractionAmountForbidden => true;

		public TimePayItem(TimePayEntry entry, IDishListItem parent = null, IDishItem splittedFrom = null)
			: base(entry, parent, splittedFrom) { }

		protected override void Update(
			IBaseOrderEntity order,
			IOrderPrices prices,
			IDictionary<IDishOrderEntry, decimal> discounts,
			DateTime now) {
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (prices == null) throw new ArgumentNullException(nameof(prices));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));
			// The entry must be refreshed first, because the values copied below are read from it.
			Entry.Update(order, prices, discounts, now);
			price = Entry.Price;
			IsRunning = Entry.IsRunning;
			TimeToShow = Entry.TimeToShow;
			SetComponents(Entry.RateScheduleEntries.Select(p => new RateScheduleItem(p, this)));
		}
	}
}
