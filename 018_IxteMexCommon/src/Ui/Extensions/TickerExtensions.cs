/*
 * Turns the ticker's timing events into Rx observables of the signal time, so callers can compose
 * them with operators instead of subscribing directly. Each method checks the ticker for null,
 * builds Observable.FromEvent from add and remove lambdas, and projects the event args to
 * SignalTime. The handler is attached only when the observable is subscribed and is removed when
 * that subscription is disposed. Notifications arrive on whichever thread raises the event, so UI
 * code needs ObserveOn or a dispatcher to reach the UI thread.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using IxteMex.Common.Ui;

namespace IxteMex.Common.Ui.Extensions
{
    /// <summary>
    /// Методы-расширения для тикера.
    /// </summary>
    public static class TickerExtensions
    {
        /// <summary>Создаёт IObservable для события SecondElapsed.</summary>
        public static IObservable<DateTime> CreateSecondElapsedObservable(this Front.Common.Ui.Core.Ticker ticker)
        {
            // The check runs when the observable is created, not when it is subscribed.
            if (ticker == null) throw new ArgumentNullException(nameof(ticker));

            // The conversion lambda adapts Rx's single-argument action to the two-argument event
            // handler and drops the sender.
            var eventObservable = Observable
                .FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(
                    action => (sender, args) => action(args),
                    handler => ticker.SecondElapsed += handler,
                    handler => ticker.SecondElapsed -= handler);

            // Only the time is exposed; the args object and sender are not passed on.
            return eventObservable.Select(eventArgs => eventArgs.SignalTime);
        }

        /// <summary>
        /// Создаёт IObservable для события FiveSecondsElapsed.
        /// </summary>
        public static IObservable<DateTime> CreateFiveSecondsElapsedObservable(this Front.Common.Ui.Core.Ticker ticker)
        {
            // This repeats the same null check and FromEvent wiring, bound to the five-second
            // event.
            if (ticker == null) throw new ArgumentNullException(nameof(ticker));

            var eventObservable = Observable
                .FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(
                    action => (sender, args) => action(args),
                    handler => ticker.FiveSecondsElapsed += handler,
                    handler => ticker.FiveSecondsElapsed -= handler);

            return eventObservable.Select(eventArgs => eventArgs.SignalTime);
        }

        /// <summary>
        /// Создаёт IObservable для события MinuteElapsed.
        /// </summary>
        public static IObservable<DateTime> CreateMinuteElapsedObservable(this Front.Common.Ui.Core.Ticker ticker)
        {
            // This repeats the same pattern for MinuteElapsed; check how the ticker defines this
            // event against AlignedMinuteElapsed before picking one.
            if (ticker == null) throw new ArgumentNullException(nameof(ticker));

            var eventObservable = Observable
                .FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(
                    action => (sender, args) => action(args),
                    handler => ticker.MinuteElapsed += handler,
                    handler => ticker.MinuteElapsed -= handler);

            return eventObservable.Select(eventArgs => eventArgs.SignalTime);
        }

        /// <summary>
        /// Создаёт IObservable для события AlignedMinuteElapsed.
        /// </summary>
        public static IObservable<DateTime> CreateAlignedMinuteElapsedObservable(this Front.Common.Ui.Core.Ticker ticker)
        {
            // This repeats the same pattern for the minute-boundary event.
            if (ticker == null) throw new ArgumentNullException(nameof(ticker));

            var eventObservable = Observable
                .FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(
                    action => (sender, args) => action(args),
                    handler => ticker.AlignedMinuteElapsed += handler,
                    handler => ticker.AlignedMinuteElapsed -= handler);

            return eventObservable.Select(eventArgs => eventArgs.SignalTime);
        }

        /// <summary>
        /// Создаёт IObservable для события HourElapsed.
        /// </summary>
        public static IObservable<DateTime> CreateHourElapsedObservable(this Front.Common.Ui.Core.Ticker ticker)
        {
            // This repeats the same pattern for HourElapsed.
            if (ticker == null) throw new ArgumentNullException(nameof(ticker));

            var eventObservable = Observable
                .FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(
                    action => (sender, args) => action(args),
                    handler => ticker.HourElapsed += handler,
                    handler => ticker.HourElapsed -= handler);

            return eventObservable.Select(eventArgs => eventArgs.SignalTime);
        }
    }
}
