/*
 * Read-only snapshot of one rate schedule entry of a time-pay service, taken at a given moment. It
 * records the name, amount, cost, elapsed time, running state and discount flag.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Model.MoveDishesToAnotherGuest {
	internal struct RateScheduleEntry {
		private readonly string name;
		private readonly decimal amount;
		private readonly bool isRunning;
		private readonly TimeSpan timeToShow;
		private readonly decimal price;
		private readonly bool hasDiscounts;

		public string Name => name;

		public bool IsRunning => isRunning;

		public TimeSpan TimeToShow => timeToShow;

		public decimal Price => price;

		public decimal Amount => amount;

		public bool HasDiscounts => hasDiscounts;

		public RateScheduleEntry(IRateScheduleEntry item, DateTime now, IOrderPrices orderPrices, IDictionary<IDishOrderEntry, decimal> discounts) {
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (orderPrices == null) throw new ArgumentNullException(nameof(orderPrices));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));

			name = item.GetEntryLocalizedName();
			amount = item.Amount;
			price = orderPrices[item].Cost;
			// An entry counts as running when it has a start time.
			isRunning = item.StartTime.HasValue;
			// Elapsed time is computed once against now, so it does not advance until a new
			// snapshot is built.
			timeToShow = item.GetTotalElapsedTime(now);
			// The entry is marked as discounted whenever it is a key in discounts, whatever the
			// amount.
			hasDiscounts = discounts.ContainsKey(item);
		}
	}
}
