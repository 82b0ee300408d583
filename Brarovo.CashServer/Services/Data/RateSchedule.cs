/*
 * Describes how a time-paid service is charged: its rates, a relative flag, an optional minimum
 * duration and a duration step. The value-based Create returns the shared Empty instance when
 * there are no rates, no minimum and a one-minute step; otherwise it makes a new instance over a
 * copied array. The product-based Create reads the server product's schedule and duration
 * settings, builds each Rate with the caller's converter, and clamps minute counts through
 * ConvertDuration before calling the value-based Create. Fields are readonly, so an instance never
 * changes after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class RateSchedule
    {
        /// <summary>
        /// The lower bound, in minutes, that ConvertDuration applies to server durations.
        /// </summary>
        private const int MinimumAllowedDuration = 1;
        
        /// <summary>
        /// Набор наборов ставок по заданному шагу.
        /// </summary>
        private readonly IReadOnlyCollection<Rate> rates;

        /// <summary>
        /// Относительное ли расписание ставок?
        /// </summary>
        private readonly bool isRelative;

        /// <summary>
        /// Минимальная длительность. Предел и шаг
        /// </summary>
        private readonly TimeSpan? minimumDuration;

        private readonly TimeSpan durationStep;

        /// <summary>
        /// Для сериализации.
        /// </summary>
        private RateSchedule()
        {
        }

        private RateSchedule(
            IReadOnlyCollection<Rate> rates,
            bool isRelative,
            TimeSpan? minimumDuration,
            TimeSpan durationStep)
        {
            this.rates = rates;
            this.isRelative = isRelative;
            this.minimumDuration = minimumDuration;
            this.durationStep = durationStep;
        }

        /// <summary>
        /// One shared instance for the default schedule, so repeated empty schedules do not
        /// allocate new objects.
        /// </summary>
        private static readonly RateSchedule Empty = new(
            Array.Empty<Rate>(),
            false,
            null,
            TimeSpan.FromMinutes(1));

        public static RateSchedule Create(IEnumerable<Rate> rates, bool isRelative, TimeSpan? minimumDuration, TimeSpan durationStep)
        {
            if (rates == null)
                throw new ArgumentNullException(nameof(rates));
            
            // The rates are materialized once, so the lazy Select from the product-based Create
            // runs a single time. The stored collection is this array.
            var ratesToUse = rates.ToArray();
            return ratesToUse.Length == 0 && minimumDuration == null && durationStep == TimeSpan.FromMinutes(1)
                ? Empty
                : new RateSchedule(ratesToUse, isRelative, minimumDuration, durationStep);
        }

        public static RateSchedule Create([NotNull] Brarovo.Data.Product timePayServiceProduct, [NotNull] Func<Brarovo.Data.Product, IProduct> productConverter)
        {
            if (timePayServiceProduct == null)
                throw new ArgumentNullException(nameof(timePayServiceProduct));
            if (productConverter == null)
                throw new ArgumentNullException(nameof(productConverter));

            var rateScheduleFromServer = timePayServiceProduct.RateSchedule;

            // A missing schedule or a missing Rates list both become an empty sequence. A product
            // with neither, no minimum and a step that converts to one minute therefore yields
            // Empty.
            return Create(
                rates: rateScheduleFromServer?.Rates?.Select(rate => new Rate(rate, productConverter)) ?? Enumerable.Empty<Rate>(),
                isRelative: timePayServiceProduct.RelativeRateSchedule,
                minimumDuration: timePayServiceProduct.MinimumTimePayProductDurationMinutes == null
                    ? null
                    : ConvertDuration(timePayServiceProduct.MinimumTimePayProductDurationMinutes.Value),
                durationStep: ConvertDuration(timePayServiceProduct.TimePayProductDurationStepMinutes));
        }

        private static TimeSpan ConvertDuration(int durationInMinutes)
        {
            // Minutes are clamped to the range from 1 to MaximumTimePayServiceDuration. For
            // example, 0 or -5 gives 1 minute and 30 gives 30 minutes, and anything above the
            // maximum gives the maximum.
            var countedDuration = Math.Max(durationInMinutes, MinimumAllowedDuration);
            var maximumDuration = CommonConstants.MaximumTimePayServiceDuration;
            // Math.Min picks its double overload here, so the result goes to TimeSpan.FromMinutes
            // as a double.
            var maximumTimeIntervals = Math.Min(countedDuration, maximumDuration.TotalMinutes);

            return TimeSpan.FromMinutes(maximumTimeIntervals);
        }

        /// <summary>
        /// Наборы ставок по заданному шагу.
        /// </summary>
        public IReadOnlyCollection<Rate> Rates
        {
            get { return rates; }
        }

        /// <summary>
        /// Относительное ли расписание ставок?
        /// </summary>
        public bool IsRelative
        {
            get { return isRelative; }
        }
        
        /// <summary>
        /// Минимальная длительность. Предел и шаг.
        /// </summary>
        public TimeSpan? MinimumDuration => minimumDuration;
        
        /// <summary>
        /// When built from a server product, the step is never below one minute. The value-based
        /// Create accepts any TimeSpan.
        /// </summary>
        public TimeSpan DurationStep => durationStep;
    }
}
