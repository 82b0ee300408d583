/*
 * Wraps the ticker's events as Rx observables of each tick's local signal time, one factory per
 * event. Each factory checks the ticker at call time and adapts the two-argument handler to an Rx
 * action that drops the sender. The handler stays attached to the event only while the observable
 * is subscribed.
 */
using System;
using System.Reactive.Linq;
using Brarovo.Common;

namespace IxteMex.Common.Extensions
{
	public static class TickerExtensions
	{
		public static IObservable<DateTime> CreateSecondElapsedObservable(this Core.Ticker ticker)
		{
			if (ticker == null)
			{
				throw new ArgumentNullException(nameof(ticker));
			}

			// Rx attaches the handler on subscription and detaches it when the subscription is
			// disposed. Values arrive on the ticker's timer thread while the ticker holds its
			// lock.
			return Observable.FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(action => (_, args) => action(args),
				handler => ticker.SecondElapsed += handler,
				handler => ticker.SecondElapsed -= handler)
				.Select(eventArgs => eventArgs.SignalTime);
		}

		/// <summary>
		/// Задержка события каждые 5 секунд - можно использовать для отображения каких-то счетчиков
		/// </summary>
		public static IObservable<DateTime> CreateFiveSecondsElapsedObservable(this Core.Ticker ticker)
		{
			// The null check runs when the factory is called, not at subscription.
			if (ticker == null)
			{
				throw new ArgumentNullException(nameof(ticker));
			}

			return Observable.FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(action => (_, args) => action(args),
				handler => ticker.FiveSecondsElapsed += handler,
				handler => ticker.FiveSecondsElapsed -= handler)
				.Select(eventArgs => eventArgs.SignalTime);
		}

		/// <summary>
		/// Задержка события каждую минуту - можно использовать для отображения каких-то счетчиков
		/// </summary>
		public static IObservable<DateTime> CreateMinuteElapsedObservable(this Core.Ticker ticker)
		{
			// Each value lands on the first tick after a full minute since the previous firing,
			// measured from Start.
			if (ticker == null)
			{
				throw new ArgumentNullException(nameof(ticker));
			}

			return Observable.FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(action => (_, args) => action(args),
				handler => ticker.MinuteElapsed += handler,
				handler => ticker.MinuteElapsed -= handler)
				.Select(eventArgs => eventArgs.SignalTime);
		}

		/// <summary>
		/// Emits when the UTC minute number changes, not sixty seconds after subscribing.
		/// </summary>
		public static IObservable<DateTime> CreateAlignedMinuteElapsedObservable(this Core.Ticker ticker)
		{
			if (ticker == null)
			{
				throw new ArgumentNullException(nameof(ticker));
			}

			return Observable.FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(action => (_, args) => action(args),
				handler => ticker.AlignedMinuteElapsed += handler,
				handler => ticker.AlignedMinuteElapsed -= handler)
				.Select(eventArgs => eventArgs.SignalTime);
		}

		/// <summary>
		/// Задержка события каждый час - можно использовать для отображения каких-то счетчиков
		/// </summary>
		public static IObservable<DateTime> CreateHourElapsedObservable(this Core.Ticker ticker)
		{
			// Emits about once per hour counted from the ticker's Start, not at the top of the
			// hour.
			if (ticker == null)
			{
				throw new ArgumentNullException(nameof(ticker));
			}

			return Observable.FromEvent<Core.TickerEventHandler, Core.TickerEventArgs>(action => (_, args) => action(args),
				handler => ticker.HourElapsed += handler,
				handler => ticker.HourElapsed -= handler)
				.Select(eventArgs => eventArgs.SignalTime);
		}
	}
}
