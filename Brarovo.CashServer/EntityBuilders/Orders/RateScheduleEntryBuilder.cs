/*
 * Keeps the editable state of a time-billed child entry (its rate, start time and elapsed time) on
 * top of the base child-entry builder. It limits the amount to 720 and the elapsed time to a
 * shared maximum, and builds a cached RateScheduleEntry. Each change clears that cache and
 * propagates up to Parent, as the product builder does.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

using Brarovo.CashServer.Data.Orders;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Orders {
	public sealed class RateScheduleEntryBuilder : ChildOrderEntryBuilder, IRateScheduleEntryBuilder {
		private readonly Rate rate;
		private DateTime? startTime;
		private TimeSpan elapsedTime;

		/// <summary>
		/// Overrides the base amount check with a tighter cap: 720 is accepted, 720.5 throws.
		/// </summary>
		protected override void CheckAmountInternal(decimal value) {
			if (value > 720m) {
				throw new ArgumentOutOfRangeException("value", value, "TimePay product item amount cannot be greater than CommonConstants.MaximumTimePayProductAmount");
			}
		}

		public Rate Rate {
			get { return rate; }
		}

		public DateTime? StartTime {
			get { return startTime; }
			set {
				if (startTime == value) {
					return;
				}
				startTime = value;
				Invalidate();
			}
		}

		public TimeSpan ElapsedTime {
			get { return elapsedTime; }
			set {
				// Validated before the equality test, so an over-limit value throws even when it
				// matches the stored one.
				CheckElapsedTime(value);
				if (elapsedTime == value) {
					return;
				}
				elapsedTime = value;
				Invalidate();
			}
		}

		private void CheckElapsedTime(TimeSpan value) {
			if (value > CommonConstants.MaximumTimePayServiceDuration) {
				throw new ArgumentOutOfRangeException("value", value, "value must be less or equal to 'CommonConstants.MaximumTimePayServiceLength'");
			}
		}

		/// <summary>
		/// The rate is stored without a null check. StartTime starts null and ElapsedTime starts at
		/// zero.
		/// </summary>
		public RateScheduleEntryBuilder(Guid id, IProduct dish, Rate rate)
			: base(id, dish) {
			this.rate = rate;
		}

		public RateScheduleEntryBuilder(IRateScheduleEntry rateScheduleEntry)
			: base(rateScheduleEntry) {
			if (rateScheduleEntry == null) {
				throw new ArgumentNullException("rateScheduleEntry");
			}
			// A non-builder source becomes the cached result, so ToRateScheduleEntry returns it
			// unchanged until the first modification.
			if (!(rateScheduleEntry is Services.EntityBuilders.IEntityBuilder)) {
				this.rateScheduleEntry = rateScheduleEntry;
			}
			rate = rateScheduleEntry.Rate;
			startTime = rateScheduleEntry.StartTime;
			elapsedTime = rateScheduleEntry.ElapsedTime;
		}

		public override void Invalidate() {
			rateScheduleEntry = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}
		IRateScheduleEntry rateScheduleEntry;
		/// <summary>
		/// Built once from the current properties and reused until Invalidate clears the cache.
		/// </summary>
		public IRateScheduleEntry ToRateScheduleEntry() {
			return rateScheduleEntry ?? (rateScheduleEntry = new RateScheduleEntry(Id, Amount, Dish, DishCustomName, FixedPrice, ConfirmedResultSum, PredefinedPrice, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, FixedAllTaxesSum, FixedLocalTaxes, ItemSaleEventId, Category, PriceListDocumentId,
				ReleasedProductId, CommodityMark, Codes,
				Rate, StartTime, ElapsedTime));
		}

		public sealed override IChildOrderEntry ToChildOrderEntry() {
			return ToRateScheduleEntry();
		}
	}
}
