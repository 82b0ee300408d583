/*
 * Works out whether the kitchen is in peak cooking-time mode, either from a manual setting or from
 * a weekly schedule of peak intervals, and publishes each change as a CookingTimeInfo. Init builds
 * reactive streams over server and front entity changes (restaurant sections, cafe setup, common
 * settings), seeds each one with its current value, and combines them with a ticker stream. The
 * ticker runs only while no manual value applies and the schedule varies with time. Each
 * recomputation produces a new info and a time window in which later ticks are filtered out, so
 * the result is rebuilt only when the clock leaves that window. The nested CookingTimeSchedule
 * turns peak intervals into sorted week-relative switch points, and Dispose releases the single
 * subscription created by Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;

namespace Brarovo.CashServer.Services
{
    internal sealed class CookingTimeService : ServiceBase, ICookingTimeService
    {
        /// <summary>
        /// Start is MaxValue and end is MinValue, so CurrentTimeFilter returns true for every time
        /// and no tick is suppressed.
        /// </summary>
        private static readonly Pair<DateTime, DateTime> DefaultFilterInterval = new Pair<DateTime, DateTime>(DateTime.MaxValue, DateTime.MinValue);

        private readonly IFrontEntitiesManager frontEntitiesManager;
        private readonly IServerEntitiesManager serverEntitiesManager;
        private readonly IFrontEventsService frontEventsService;
        private readonly IConfigService configService;

        /// <summary>
        /// Written by the subscription callback and read by the ticker filter; ticks whose time
        /// falls in [First, Second) are dropped.
        /// </summary>
        private Pair<DateTime, DateTime> currentFilterInterval = DefaultFilterInterval;

        private CookingTimeInfo currentCookingTimeInfo;
        private readonly BehaviorSubject<CookingTimeInfo> cookingTimeInfoSubject;

        private IDisposable subscription;

        public CookingTimeService(IEntitiesManager entitiesManager, IFrontEventsService frontEventsService, IConfigService configService, IServiceProvider serviceProvider)
            : base(serviceProvider, null)
        {
            frontEntitiesManager = entitiesManager.FrontEntities;
            serverEntitiesManager = entitiesManager.ServerEntities;
            this.frontEventsService = frontEventsService;
            this.configService = configService;

            // Until Init's streams produce a value, the service reports non-peak, schedule-driven,
            // with no upcoming switch; the BehaviorSubject replays this to early subscribers.
            currentCookingTimeInfo = CookingTimeInfo.FromSchedule(false, null);
            cookingTimeInfoSubject = new BehaviorSubject<CookingTimeInfo>(currentCookingTimeInfo);
        }

        public void Init()
        {
            // The subject feeds one current value at the end of Init, because CombineLatest below
            // emits nothing until every input has produced at least one value.
            var anyKitchenExistsSubject = new Subject<bool>();
            var anyKitchenExistsObservable = serverEntitiesManager.GetObserverableFor<IRestaurantSection>().Select(_ => AnyKitchenExists()).Merge(anyKitchenExistsSubject).DistinctUntilChanged();

            var kitchenSettingsSubject = new Subject<IRestaurantKitchenSettings>();
            // Publish().RefCount() shares one upstream subscription between the schedule stream
            // and the notification-interval stream.
            var kitchenSettingsObservable = serverEntitiesManager.GetObserverableFor<ICafeSetup>()
                .Select(e => e.Entity.RestaurantKitchenSettings).Merge(kitchenSettingsSubject)
                .DistinctUntilChanged()
                .Publish()
                .RefCount();

            var cookingTimeScheduleObservable = kitchenSettingsObservable
                .Select(kitchenSettings => kitchenSettings.TimePeakIntervals)
                .Select(timePeakIntervals => new CookingTimeSchedule(timePeakIntervals))
                .DistinctUntilChanged()
                .Publish()
                .RefCount();

            // A negative lead time is clamped to zero, so the notification time is never later
            // than the switch itself.
            var scheduleSwitchNotificationIntervalObservable = kitchenSettingsObservable.Select(kitchenSettings => TimeSpanUtils.Max(kitchenSettings.BeforeTimePeakModeChangeInterval, TimeSpan.Zero)).DistinctUntilChanged();

            var isManualTimePeakSubject = new Subject<bool?>();
            // Null means "follow the schedule"; when no kitchen section exists, the manual setting
            // is replaced by null, so the schedule decides.
            var isManualTimePeakObservable = frontEntitiesManager.GetObserverableFor<IFrontCommonSettings>().Select(e => e.Entity.IsManualTimePeak).Merge(isManualTimePeakSubject).DistinctUntilChanged()
                .CombineLatest(anyKitchenExistsObservable, (isManualTimePeak, anyKitchenExists) =>
                {
                    if (!anyKitchenExists)
                    {
                        return null;
                    }

                    return isManualTimePeak;
                })
                .DistinctUntilChanged()
                .Publish()
                .RefCount();

            // True only when no manual value applies and the schedule actually changes over the
            // week; DistinctUntilChanged makes true and false strictly alternate.
            var timerSubscriptionSignalsObservable = isManualTimePeakObservable.CombineLatest(cookingTimeScheduleObservable, (isManualTimePeak, cookingTimeSchedule) => !isManualTimePeak.HasValue && cookingTimeSchedule.TimeDependent)
                .DistinctUntilChanged().Publish().RefCount();

            // Each true signal starts a ticker subscription that ends at the next false signal, so
            // at most one ticker is active at a time.
            var restartTimerObservable = timerSubscriptionSignalsObservable
                .Where(signal => signal)
                .SelectMany(signal =>
                {
                    return Ticker.Instance.CreateSecondElapsedObservable().Where(CurrentTimeFilter).TakeUntil(timerSubscriptionSignalsObservable.Where(a => !a));
                }, (signal, currentTime) => Unit.Default);

            // StartWith gives the tick input an initial value, so a result is computed as soon as
            // the three state streams have values, even when the ticker never starts.
            subscription = restartTimerObservable.StartWith(Unit.Default)
                .CombineLatest(isManualTimePeakObservable, cookingTimeScheduleObservable, scheduleSwitchNotificationIntervalObservable,
                    (_, isManualTimePeak, schedule, interval) => CreateNewCookingTimeInfoAndFilterInterval(isManualTimePeak, schedule, interval))
                .Subscribe(pair => { SetNewCookingTimeInfoAndFilterIntervalIfRequired(pair.First, pair.Second); });

            // The seed values are pushed only after the subscription exists, so they reach it;
            // completing a subject ends only that input, and Merge keeps the entity change stream.
            anyKitchenExistsSubject.OnNext(AnyKitchenExists());
            anyKitchenExistsSubject.OnCompleted();
            anyKitchenExistsSubject.Dispose();

            kitchenSettingsSubject.OnNext(configService.CafeSetup.Instance.RestaurantKitchenSettings);
            kitchenSettingsSubject.OnCompleted();
            kitchenSettingsSubject.Dispose();

            // Single() throws unless exactly one IFrontCommonSettings entity exists.
            isManualTimePeakSubject.OnNext(frontEntitiesManager.GetAll<IFrontCommonSettings>().Single().IsManualTimePeak);
            isManualTimePeakSubject.OnCompleted();
            isManualTimePeakSubject.Dispose();
        }

        public void Dispose()
        {
            subscription?.Dispose();
        }
        
        /// <summary>
        /// Returns the cached value, which only the subscription updates; before Init it is false.
        /// </summary>
        public bool IsTimePeakNow()
        {
            return currentCookingTimeInfo.IsTimePeak;
        }

        public IObservable<CookingTimeInfo> CurrentCookingTimeInfoObservable => cookingTimeInfoSubject;

        public CookingTimeInfo CurrentCookingTimeInfo => currentCookingTimeInfo;

        /// <summary>
        /// With a manual value, the info also carries the schedule's peak state, and no ticks are
        /// filtered. Otherwise the notification time is the next switch minus the lead time.
        /// Example: now 11:30, switch 12:00, lead 15 min gives notification at 11:45, not due yet,
        /// so the filter window is [11:30, 11:45). At 11:45 the notice is due and the window
        /// becomes [11:45, 12:00), so the next recomputation happens at the switch.
        /// </summary>
        private static Pair<CookingTimeInfo, Pair<DateTime, DateTime>> CreateNewCookingTimeInfoAndFilterInterval(bool? isManualTimePeak, CookingTimeSchedule cookingTimeSchedule, TimeSpan scheduleSwitchNotificationInterval)
        {
            var currentTime = DateTime.Now;
            var isTimePeakNow = cookingTimeSchedule.IsTimePeak(currentTime);

            if (isManualTimePeak != null)
            {
                return new Pair<CookingTimeInfo, Pair<DateTime, DateTime>>(CookingTimeInfo.FromManualCookingTimeSettings(isManualTimePeak.Value, isTimePeakNow), DefaultFilterInterval);
            }

            var nearestScheduleSwitch = cookingTimeSchedule.GetNearestScheduleSwitchFor(currentTime);
            if (nearestScheduleSwitch == null)
            {
                return new Pair<CookingTimeInfo, Pair<DateTime, DateTime>>(CookingTimeInfo.FromSchedule(isTimePeakNow, null), DefaultFilterInterval);
            }

            var scheduleSwitchNotificationTime = nearestScheduleSwitch.Value - scheduleSwitchNotificationInterval;
            var needNotifyScheduleSwitch = currentTime >= scheduleSwitchNotificationTime;
            var scheduleSwitchInfo = new ScheduleSwitchInfo(nearestScheduleSwitch.Value, needNotifyScheduleSwitch);

            var newCookingTimeInfo = CookingTimeInfo.FromSchedule(isTimePeakNow, scheduleSwitchInfo);
            var newFilterInterval = new Pair<DateTime, DateTime>(currentTime, needNotifyScheduleSwitch ? nearestScheduleSwitch.Value : scheduleSwitchNotificationTime);

            return new Pair<CookingTimeInfo, Pair<DateTime, DateTime>>(newCookingTimeInfo, newFilterInterval);
        }

        private void SetNewCookingTimeInfoAndFilterIntervalIfRequired(CookingTimeInfo newCookingTimeInfo, Pair<DateTime, DateTime> newFilterInterval)
        {
            // The window is replaced even when the info is unchanged, so ticks stay suppressed for
            // the newly computed span.
            currentFilterInterval = newFilterInterval;
            if (newCookingTimeInfo == currentCookingTimeInfo)
            {
                return;
            }

            // Must run before the field is overwritten, because it compares against the previous
            // info.
            TryFireCookingTimeByScheduleChanged(newCookingTimeInfo);

            currentCookingTimeInfo = newCookingTimeInfo;
            cookingTimeInfoSubject.OnNext(newCookingTimeInfo);
        }

        /// <summary>
        /// The pair is copied to a local so both bounds are read from the same window.
        /// </summary>
        private bool CurrentTimeFilter(DateTime currentTime)
        {
            var filterInterval = currentFilterInterval;
            return (currentTime < filterInterval.First || currentTime >= filterInterval.Second);
        }

        /// <summary>
        /// Only schedule-driven infos whose peak state differs from the previous one raise the
        /// front event; manual changes never do.
        /// </summary>
        private void TryFireCookingTimeByScheduleChanged(CookingTimeInfo newCookingTimeInfo)
        {
            if (newCookingTimeInfo.BySchedule && newCookingTimeInfo.IsTimePeak != currentCookingTimeInfo.IsTimePeak)
            {
                frontEventsService.FireCookingTimeByScheduleChanged(newCookingTimeInfo.IsTimePeak);
            }
        }

        /// <summary>
        /// Deleted sections are ignored.
        /// </summary>
        private bool AnyKitchenExists() => serverEntitiesManager.GetAllNotDeleted<IRestaurantSection>().Any(section => section.IsKitchen);

        /// <summary>
        /// Times are offsets from Sunday 00:00, because DayOfWeek.Sunday is zero. scheduleModes[i]
        /// is the mode that starts at scheduleSwitchPoints[i], and the points are ascending.
        /// </summary>
        private sealed class CookingTimeSchedule : IEquatable<CookingTimeSchedule>
        {
            private static readonly TimeSpan OneDay = TimeSpan.FromDays(1);
            private static readonly TimeSpan OneWeek = TimeSpan.FromDays(7);

            private readonly ScheduleMode mode;
            private readonly List<TimeSpan> scheduleSwitchPoints;
            private readonly List<bool> scheduleModes;

            /// <summary>
            /// Intervals with a negative begin, an empty or reversed span, or an end past midnight
            /// are dropped. Each remaining interval is copied once per listed weekday, shifted by
            /// that day's offset.
            /// </summary>
            internal CookingTimeSchedule(IEnumerable<ITimePeakInterval> timePeakIntervals)
            {
                if (timePeakIntervals == null)
                {
                    throw new ArgumentNullException("timePeakIntervals");
                }

                var sortedAndMergedIntervals = timePeakIntervals
                    .Where(interval => (interval.Begin >= TimeSpan.Zero && interval.Begin < interval.End && interval.End <= OneDay))
                    .SelectMany(interval => interval.DaysOfWeek.Select(dayOfWeek => TimeSpan.FromDays((int)dayOfWeek))
                        .Select(dayOfWeek => new Interval<TimeSpan>(dayOfWeek + interval.Begin, dayOfWeek + interval.End))).OrderBy(interval => interval.Start)
                    .ThenBy(interval => interval.End).ToList();

                if (sortedAndMergedIntervals.IsEmpty())
                {
                    mode = ScheduleMode.AlwaysNormalCookingTime;
                    return;
                }

                // Sorted intervals that Intersects reports as overlapping are joined, keeping the
                // larger end. Example: Mon 12:00–14:00 and Mon 13:00–15:00 become Mon 12:00–15:00.
                var mergedIntervals = new List<Interval<TimeSpan>>();
                var previousInterval = sortedAndMergedIntervals.First();
                foreach (var interval in sortedAndMergedIntervals.Skip(1))
                {
                    if (previousInterval.Intersects(interval))
                    {
                        previousInterval = new Interval<TimeSpan>(previousInterval.Start, TimeSpanUtils.Max(interval.End, previousInterval.End));
                    }
                    else
                    {
                        mergedIntervals.Add(previousInterval);
                        previousInterval = interval;
                    }
                }

                mergedIntervals.Add(previousInterval);

                // A single merged interval spanning exactly seven days means peak all the time,
                // and no switch lists are built.
                if (mergedIntervals.Count == 1)
                {
                    var onlyInterval = mergedIntervals.Single();
                    if (onlyInterval.End - onlyInterval.Start == OneWeek)
                    {
                        mode = ScheduleMode.AlwaysPeakCookingTime;
                        return;
                    }
                }

                scheduleSwitchPoints = new List<TimeSpan>();
                scheduleModes = new List<bool>();

                var firstInterval = mergedIntervals.First();
                // A leading non-peak point at zero ensures every time in the week has a preceding
                // point, which IsTimePeak reads at index − 1.
                if (firstInterval.Start != TimeSpan.Zero)
                {
                    scheduleSwitchPoints.Add(TimeSpan.Zero);
                    scheduleModes.Add(false);
                }

                foreach (var interval in mergedIntervals.SkipLast(1))
                {
                    scheduleSwitchPoints.Add(interval.Start);
                    scheduleModes.Add(true);

                    scheduleSwitchPoints.Add(interval.End);
                    scheduleModes.Add(false);
                }

                var lastInterval = mergedIntervals.Last();
                scheduleSwitchPoints.Add(lastInterval.Start);
                scheduleModes.Add(true);

                // Trailing points past the last start ensure a later point always exists for
                // GetNearestScheduleSwitchFor. If the last peak ends at week end and the first
                // starts at zero, the two join across the week boundary, so the switch after the
                // last start is the first interval's end in the following week.
                if (lastInterval.End == OneWeek)
                {
                    if (firstInterval.Start == TimeSpan.Zero)
                    {
                        scheduleSwitchPoints.Add(firstInterval.End + OneWeek);
                    }
                    else
                    {
                        scheduleSwitchPoints.Add(OneWeek);
                    }

                    scheduleModes.Add(false);
                }
                else
                {
                    scheduleSwitchPoints.Add(lastInterval.End);
                    scheduleModes.Add(false);

                    // Points past one week represent the next week's first peak start, and are
                    // only reached as "next switch" targets.
                    scheduleSwitchPoints.Add(firstInterval.Start + OneWeek);
                    scheduleModes.Add(true);
                }

                mode = ScheduleMode.BySchedule;
            }

            internal bool TimeDependent => (mode == ScheduleMode.BySchedule);

            /// <summary>
            /// An exact match takes the mode starting at that point; otherwise ~index is the
            /// insertion position and the preceding point's mode applies. Example: points 0
            /// (false), Mon 12:00 (true), Mon 14:00 (false); Mon 13:00 inserts at 2 and returns
            /// modes[1], true.
            /// </summary>
            internal bool IsTimePeak(DateTime dateTime)
            {
                switch (mode)
                {
                    case ScheduleMode.AlwaysNormalCookingTime:
                        return false;
                    case ScheduleMode.AlwaysPeakCookingTime:
                        return true;
                    default:
                        var point = CreatePoint(dateTime);

                        var index = scheduleSwitchPoints.BinarySearch(point);
                        if (index >= 0)
                        {
                            return scheduleModes[index];
                        }

                        index = ~index;
                        return scheduleModes[index - 1];
                }
            }

            /// <summary>
            /// An exact match returns the following point, so the result is strictly in the future.
            /// The offset to that point is added to the given time. Example: Mon 13:00 with the
            /// next point at Mon 14:00 gives the input plus one hour.
            /// </summary>
            internal DateTime? GetNearestScheduleSwitchFor(DateTime dateTime)
            {
                if (mode != ScheduleMode.BySchedule)
                {
                    return null;
                }

                var point = CreatePoint(dateTime);

                var index = scheduleSwitchPoints.BinarySearch(point);
                if (index >= 0)
                {
                    return dateTime + (scheduleSwitchPoints[index + 1] - point);
                }

                index = ~index;
                return dateTime + (scheduleSwitchPoints[index] - point);
            }

            private static TimeSpan CreatePoint(DateTime dateTime) => TimeSpan.FromDays((int)dateTime.DayOfWeek) + dateTime.TimeOfDay;

            /// <summary>
            /// For the two constant modes the lists are null, so equal modes are enough.
            /// </summary>
            public bool Equals(CookingTimeSchedule other)
            {
                if (other == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                if (mode != other.mode)
                {
                    return false;
                }

                if (mode != ScheduleMode.BySchedule)
                {
                    return true;
                }

                return scheduleSwitchPoints.SequenceEqual(other.scheduleSwitchPoints) &&
                       scheduleModes.SequenceEqual(other.scheduleModes);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                return obj is CookingTimeSchedule schedule && Equals(schedule);
            }

            /// <summary>
            /// Uses only the mode and the point count, both of which match in schedules that Equals
            /// treats as equal.
            /// </summary>
            public override int GetHashCode() => ((int)mode * 397) ^ (scheduleSwitchPoints != null ? scheduleSwitchPoints.Count.GetHashCode() : 0);

            private enum ScheduleMode
            {
                AlwaysNormalCookingTime,
                AlwaysPeakCookingTime,
                BySchedule
            }
        }
    }
}
