/*
 * Turns discount configuration changes and the passage of time into one stream of notifications.
 * Discount types are re-read after each batch change and flattened into a sorted set of week
 * offsets where periods start or end; a set identical to the previous one is dropped. For each
 * non-empty set, aligned minute ticks are checked for crossing one of those offsets. Crossings and
 * configuration changes are merged and delivered on the UI dispatcher, with shared subscriptions
 * across observers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Wintellect.PowerCollections;

namespace IxteMex.Model
{
	internal sealed class DiscountPeriodChangedNotifierModel : IDiscountPeriodChangedNotifierModel
	{
		private readonly IObservable<Unit> discountSettingsOrPeriodChanged;

		public DiscountPeriodChangedNotifierModel()
		{
			// Published with RefCount because it feeds both the bounds pipeline and the final
			// merge; without sharing, each batch change would re-read the discount types twice.
			var discountTypesChanged =
				BatchServerEntityChanged
					.GetObservable<IBaseDiscountType, IDiscountPeriod>()
					.Select(_ => ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IBaseDiscountType>())
					.Publish()
					.RefCount();
			// Defer reads the current discount types at subscription rather than at construction,
			// so the first bounds set is not stale; dropping an unchanged recomputed set keeps the
			// running minute watcher alive.
			var periodBoundsChangedObservable =
				Observable
					.Defer(() => Observable.Return(ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IBaseDiscountType>()))
					.Concat(discountTypesChanged)
					.Select(CollectDiscountPeriods)
					.DistinctUntilChanged(DiscountPeriodBoundsEqualityComparer.Instance)
					.Publish()
					.RefCount();
			var minuteNotifications =
				Ticker.Instance
					.CreateAlignedMinuteElapsedObservable()
					.Select(now => now.GetDayOfWeekOffset())
					.Publish()
					.RefCount();
			// Each new bounds set replaces the previous watcher through TakeUntil, and an empty
			// set stops watching altogether. A tick also fires when the offset goes backwards from
			// one minute to the next.
			var notifyPeriodStart =
				periodBoundsChangedObservable
					.Where(periodBounds => periodBounds.Count > 0)
					.SelectMany(
						periodBounds =>
						{
							// Pairs each minute with the one before; the seed TimeSpan.Zero makes
							// the first tick compare against the week start. The window is
							// [Previous, Now), so a bound hit exactly at the tick fires on the
							// next minute, not twice.
							return minuteNotifications
								.StartWith(TimeSpan.Zero).Zip(minuteNotifications, (x, y) => new { Previous = x, Now = y })
								.Where(ticks => ticks.Previous > ticks.Now || periodBounds.Range(ticks.Previous, true, ticks.Now, false).Any())
								.Select(_ => Unit.Default)
								.TakeUntil(periodBoundsChangedObservable);
						});

			discountSettingsOrPeriodChanged =
				Observable.Merge(notifyPeriodStart, discountTypesChanged.Select(_ => Unit.Default))
					.ObserveOn(UiDispatcher.DispatcherScheduler)
					.Publish()
					.RefCount();
		}

		public IObservable<Unit> DiscountSettingsOrPeriodChanged => discountSettingsOrPeriodChanged;

		/// <summary>
		/// Flattens every period into week offsets: a 09:00-17:00 interval on two days yields four
		/// sorted offsets.
		/// </summary>
		private static OrderedSet<TimeSpan> CollectDiscountPeriods(IEnumerable<IBaseDiscountType> discountTypes)
		{
			// OrderedSet keeps the bounds sorted, which Range and the comparer rely on; the final
			// Distinct folds a period end and another start at the same offset, such as Monday
			// 12:00, into one bound.
			return new OrderedSet<TimeSpan>(
				discountTypes
					.Where(discountType => discountType.IsPeriodical && discountType.DiscountPeriod != null)
					.Select(discountType => discountType.DiscountPeriod)
					.Distinct()
					.SelectMany(
						discountPeriod =>
							discountPeriod.Intervals
								.Select(interval => new
								{
									DayOffsets = interval.Value.Select(Brarovo.CashServer.Services.Extensions.DayOfWeekExtensions.CalculateDayOfWeekOffset),
									Periods = new[] { interval.Key.From, interval.Key.To }
								}))
					.SelectMany(periodsOfDay => periodsOfDay.DayOffsets.SelectMany(day => periodsOfDay.Periods.Select(day.Add)))
					.Distinct());
		}

		private sealed class DiscountPeriodBoundsEqualityComparer : IEqualityComparer<OrderedSet<TimeSpan>>
		{
			private DiscountPeriodBoundsEqualityComparer()
			{
			}

			/// <summary>
			/// Count is checked first because Zip stops at the shorter sequence; both sets are
			/// sorted, so pairwise comparison amounts to set equality.
			/// </summary>
			public bool Equals(OrderedSet<TimeSpan> x, OrderedSet<TimeSpan> y)
			{
				if (x.Count != y.Count)
					return false;
				return x.Zip(y, (left, right) => left == right).All(a => a);
			}

			public int GetHashCode(OrderedSet<TimeSpan> x)
			{
				// Count only, since equal sets must have equal counts.
				return x.Count;
			}

			public static readonly IEqualityComparer<OrderedSet<TimeSpan>> Instance = new DiscountPeriodBoundsEqualityComparer();
		}
	}
}
