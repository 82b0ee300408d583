/*
 * Keeps an editable copy of a time-rate line in an order and builds an immutable RateScheduleEntry
 * from it on demand. It adds a rate, a start time and an elapsed time to the child-entry fields of
 * its base, and tightens amount validation through CheckAmountInternal. Setters ignore unchanged
 * values; otherwise they call Invalidate, which drops the cached entry and forwards to Parent.
 * ToRateScheduleEntry then rebuilds and caches the entry on its next call.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    internal sealed class RateScheduleEntryBuilder : ChildOrderEntryBuilder, IRateScheduleEntryBuilder
    {
        /// <summary>
        /// Upper amount limit applied by CheckAmountInternal: 720 passes and 720.5 throws.
        /// </summary>
        private const decimal MaximumTimePayProductAmount = 720m;

        private readonly Rate rate;

        public Rate Rate { get { return rate; } }

        private DateTime? startTime;

        public DateTime? StartTime
        {
            get { return startTime; }
            set
            {
                if (startTime == value)
                {
                    return;
                }

                startTime = value;
                Invalidate();
            }
        }

        private TimeSpan elapsedTime;

        public TimeSpan ElapsedTime
        {
            get { return elapsedTime; }
            set
            {
                // The check runs before the equality test, so a duration above
                // CommonConstants.MaximumTimePayServiceDuration throws even when it is unchanged.
                CheckElapsedTime(value);

                if (elapsedTime == value)
                {
                    return;
                }

                elapsedTime = value;
                Invalidate();
            }
        }

        private void CheckElapsedTime(TimeSpan value)
        {
            if (value > CommonConstants.MaximumTimePayServiceDuration)
            {
                throw new ArgumentOutOfRangeException("value", value,
                    "value must be less or equal to 'CommonConstants.MaximumTimePayServiceLength'");
            }
        }

        public RateScheduleEntryBuilder(Guid id, IProduct dish, Rate rate)
            : base(id, dish)
        {
            this.rate = rate;
        }

        /// <summary>
        /// Cached entry; null means ToRateScheduleEntry must build a new one.
        /// </summary>
        private IRateScheduleEntry rateScheduleEntry;
        public RateScheduleEntryBuilder(IRateScheduleEntry rateScheduleEntry)
            : base(rateScheduleEntry)
        {
            if (rateScheduleEntry == null)
            {
                throw new ArgumentNullException("rateScheduleEntry");
            }

            // A source that is itself a builder may still change, so only plain entries are
            // cached.
            if (!(rateScheduleEntry is IEntityBuilder))
            {
                this.rateScheduleEntry = rateScheduleEntry;
            }

            // Direct field assignment skips the setters, so the cache seeded above stays and
            // CheckElapsedTime is not applied.
            rate = rateScheduleEntry.Rate;
            startTime = rateScheduleEntry.StartTime;
            elapsedTime = rateScheduleEntry.ElapsedTime;
        }

        public override void Invalidate()
        {
            this.rateScheduleEntry = null;
            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }

        public IRateScheduleEntry ToRateScheduleEntry()
        {
            // Builds the entry once and caches it until Invalidate runs. The arguments must follow
            // the parameter order of the RateScheduleEntry constructor.
            return rateScheduleEntry ?? (rateScheduleEntry = new Data.Orders.RateScheduleEntry(Id, Amount, Dish, DishCustomName, FixedPrice, ConfirmedResultSum, PredefinedPrice, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, ItemSaleEventId, Category, PriceListDocumentId, ReleasedProductId, CommodityMark, Rate, StartTime, ElapsedTime));
        }

        public sealed override IChildOrderEntry ToChildOrderEntry()
        {
            return ToRateScheduleEntry();
        }

        /// <summary>
        /// Overrides the base class's amount check with the limit above.
        /// </summary>
        protected override void CheckAmountInternal(decimal value)
        {
            if (value > MaximumTimePayProductAmount)
            {
                throw new ArgumentOutOfRangeException("value", value,
                    "TimePay product item amount cannot be greater than CommonConstants.MaximumTimePayProductAmount");
            }
        }
    }
}
