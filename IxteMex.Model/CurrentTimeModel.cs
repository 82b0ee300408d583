/*
 * Relays ticks from the shared Ticker singleton onto the UI dispatcher. Each tick is exposed in
 * two ways: as read-only dependency properties holding the latest time for each interval, and as
 * Rx subjects for one-second, five-second, minute and hour notifications. The constructor attaches
 * four ticker handlers and registers the subjects with the base class's disposables. DisposeCore
 * detaches the handlers, completes the subjects and then calls the base. Each dispatched callback
 * checks IsDisposed when it runs, not when the tick arrives. The one-second path reads
 * DateTime.Now and also derives CurrentDay, while the other paths use the tick's SignalTime.
 */
#region usings

using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using IxteMex.Common.Core;
using IxteMex.Common.Ui;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#endregion

namespace IxteMex.Model
{
    internal sealed class CurrentTimeModel : DisposableModelBase<CurrentTimeModel>, ICurrentTimeModel
    {
        /// <summary>
        /// There is one subject per interval. Each is pushed only from its dispatched callback and
        /// is completed in DisposeCore.
        /// </summary>
        private readonly Subject<DateTime> hourPassedObservable = new Subject<DateTime>();
        private readonly Subject<DateTime> minuteObservable = new Subject<DateTime>();
        private readonly Subject<DateTime> fiveSecondsObservable = new Subject<DateTime>();
        private readonly Subject<DateTime> oneSecondObservable = new Subject<DateTime>();

        /// <summary>
        /// DateTime.Now and DateTime.Today are evaluated once, when the static fields initialize,
        /// so until the first tick these properties hold the type's initialization time rather than
        /// the instance's creation time.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentTimePropertyKey =
            RegisterReadOnly<DateTime>(o => o.CurrentTime, DateTime.Now);

        public static readonly DependencyProperty CurrentTimeProperty = CurrentTimePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CurrentDayPropertyKey =
            RegisterReadOnly<DateTime>(o => o.CurrentDay, DateTime.Today);

        public static readonly DependencyProperty CurrentDayProperty = CurrentDayPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey FiveSecondsElapsedPropertyKey =
            RegisterReadOnly<DateTime>(o => o.FiveSecondsElapsed, DateTime.Now);

        public static readonly DependencyProperty FiveSecondsElapsedProperty =
            FiveSecondsElapsedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey MinuteElapsedPropertyKey =
            RegisterReadOnly<DateTime>(o => o.MinuteElapsed, DateTime.Now);

        public static readonly DependencyProperty MinuteElapsedProperty = MinuteElapsedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey HourPassedElapsedPropertyKey =
            RegisterReadOnly<DateTime>(o => o.HourPassedElapsed, DateTime.Now);

        public static readonly DependencyProperty HourPassedElapsedProperty =
            HourPassedElapsedPropertyKey.DependencyProperty;

        /// <summary>
        /// The ticker's events keep references to this instance through the four handlers until
        /// DisposeCore removes them.
        /// </summary>
        internal CurrentTimeModel()
        {
            Ticker.Instance.SecondElapsed += UpdateCurrentTime;
            Ticker.Instance.FiveSecondsElapsed += FiveSecondsElapsedHandler;
            Ticker.Instance.MinuteElapsed += MinuteElapsedHandler;
            Ticker.Instance.HourPassedElapsed += HourPassedElapsedHander;

            AddDisposable(minuteObservable);
            AddDisposable(fiveSecondsObservable);
            AddDisposable(oneSecondObservable);
            AddDisposable(hourPassedObservable);
        }

        protected override void DisposeCore()
        {
            Ticker.Instance.MinuteElapsed -= MinuteElapsedHandler;
            Ticker.Instance.FiveSecondsElapsed -= FiveSecondsElapsedHandler;
            Ticker.Instance.SecondElapsed -= UpdateCurrentTime;
            Ticker.Instance.HourPassedElapsed -= HourPassedElapsedHander;

            // The subjects are completed only after the handlers are detached, so the ticker
            // pushes no new values, and observers receive OnCompleted before base.DisposeCore
            // runs.
            oneSecondObservable.OnCompleted();
            fiveSecondsObservable.OnCompleted();
            minuteObservable.OnCompleted();
            hourPassedObservable.OnCompleted();

            base.DisposeCore();
        }

        /// <summary>
        /// The tick arguments are ignored; the parameterless overload reads the clock itself once
        /// it runs on the UI dispatcher.
        /// </summary>
        private void UpdateCurrentTime(object sender, TickerEventArgs args)
        {
            UiDispatcher.Execute(UpdateCurrentTime);
        }

        private void UpdateCurrentTime()
        {
            // A callback queued before disposal can run afterwards, and this check stops it from
            // writing properties or pushing to a completed subject.
            if (IsDisposed) return;

            CurrentTime = DateTime.Now;
            // The day follows the time just stored: a tick at 23:59:59 keeps the current date, and
            // the first tick after midnight moves CurrentDay to the new date.
            CurrentDay = CurrentTime.Date;
            // Subscribers receive the same value that was just written to CurrentTime.
            oneSecondObservable.OnNext(CurrentTime);
        }

        /// <summary>
        /// Unlike the one-second path, this handler stores the ticker's SignalTime rather than
        /// reading DateTime.Now.
        /// </summary>
        private void FiveSecondsElapsedHandler(object sender, TickerEventArgs args)
        {
            UiDispatcher.Execute(() =>
                                 {
                                     if (IsDisposed) return;

                                     FiveSecondsElapsed = args.SignalTime;
                                     fiveSecondsObservable.OnNext(args.SignalTime);
                                 });
        }

        private void MinuteElapsedHandler(object sender, TickerEventArgs args)
        {
            UiDispatcher.Execute(() =>
                                 {
                                     if (IsDisposed) return;

                                     MinuteElapsed = args.SignalTime;
                                     minuteObservable.OnNext(args.SignalTime);
                                 });
        }

        /// <summary>
        /// Follows the same dispatch-then-check pattern as the minute and five-second handlers, for
        /// the hour event.
        /// </summary>
        private void HourPassedElapsedHander(object sender, TickerEventArgs args)
        {
            UiDispatcher.Execute(() =>
                                 {
                                     if (IsDisposed) return;

                                     HourPassedElapsed = args.SignalTime;
                                     hourPassedObservable.OnNext(args.SignalTime);
                                 });
        }

        /// <summary>
        /// Each subject is exposed only as IObservable, so callers can subscribe but cannot push
        /// values or complete it.
        /// </summary>
        public IObservable<DateTime> HourPassedNotifications => hourPassedObservable;

        public IObservable<DateTime> MinuteNotifications => minuteObservable;

        public IObservable<DateTime> FiveSecondsNotifications => fiveSecondsObservable;

        public IObservable<DateTime> OneSecondNotifications => oneSecondObservable;

        /// <summary>
        /// The setters are private, so only the dispatched tick callbacks change these values.
        /// </summary>
        public DateTime CurrentTime
        {
            get => (DateTime) GetValue(CurrentTimeProperty);
            private set => SetValue(CurrentTimePropertyKey, value);
        }

        public DateTime CurrentDay
        {
            get => (DateTime) GetValue(CurrentDayProperty);
            private set => SetValue(CurrentDayPropertyKey, value);
        }

        public DateTime FiveSecondsElapsed
        {
            get => (DateTime) GetValue(FiveSecondsElapsedProperty);
            private set => SetValue(FiveSecondsElapsedPropertyKey, value);
        }

        public DateTime MinuteElapsed
        {
            get => (DateTime) GetValue(MinuteElapsedProperty);
            private set => SetValue(MinuteElapsedPropertyKey, value);
        }

        public DateTime HourPassedElapsed
        {
            get => (DateTime) GetValue(HourPassedElapsedProperty);
            private set => SetValue(HourPassedElapsedPropertyKey, value);
        }
    }
}
