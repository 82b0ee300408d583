/*
 * Process-wide ticker that raises events from one timer: every second, and also every five and
 * thirty seconds, every minute, on each calendar minute, every hour and at the top of each hour.
 * The timer is one-shot. Each callback checks every interval against its last firing time, raises
 * the due events and re-arms the timer for one more second, all under a lock, so callbacks never
 * overlap. Start sets the baselines and arms the timer; Stop is final and disposes the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Common;

namespace IxteMex.Common.Core
{
	/// <summary>
	/// SignalTime is local time, while the ticker compares its intervals in UTC.
	/// </summary>
	public sealed class TickerEventArgs : EventArgs
	{
		private readonly DateTime signalTime;

		internal TickerEventArgs(DateTime signalTime)
		{
			this.signalTime = signalTime;
		}

		public DateTime SignalTime
		{
			get { return signalTime; }
		}
	}

	public sealed class Ticker
	{
		public static readonly Ticker Instance = new Ticker();

		private Ticker()
		{
			// Created without a due time, so nothing fires until Start calls Change.
			timer = new Timer(TimerCallback);
		}

		public event TickerEventHandler SecondElapsed;
		public event TickerEventHandler MinuteElapsed;
		public event TickerEventHandler AlignedMinuteElapsed;
		public event TickerEventHandler FiveSecondsElapsed;
		public event TickerEventHandler ThirtySecondsElapsed;
		public event TickerEventHandler HourElapsed;
		public event TickerEventHandler HourPassedElapsed;

		private void TimerCallback(object _)
		{
			var signalTimeUtc = DateTime.UtcNow;

			TickerEventArgs args = new TickerEventArgs(signalTimeUtc.ToLocalTime());
			lock (sync)
			{
				if (stopped == 1)
					return;

				// Duration makes a clock moved backward by more than the interval fire the event
				// as well. The comparison is strict, so each event fires on the first tick after
				// its interval.
				if ((signalTimeUtc - hourPassedTimerLastTimeElapsed).Duration() > timeUntilHourPassed)
				{
					OnHourPassedElapsed(args);
					// After its first, shorter wait, the top-of-hour event falls back to a plain
					// hourly interval counted from this tick.
					timeUntilHourPassed = Hour;
					hourPassedTimerLastTimeElapsed = signalTimeUtc;
				}
				if ((signalTimeUtc - hourTimerLastTimeElapsed).Duration() > Hour)
				{
					OnHourElapsed(args);
					hourTimerLastTimeElapsed = signalTimeUtc;
				}
				if ((signalTimeUtc - minuteTimerLastTimeElapsed).Duration() > Minute)
				{
					OnMinuteElapsed(args);
					minuteTimerLastTimeElapsed = signalTimeUtc;
				}

				if ((signalTimeUtc - thirtySecondTimerLastTimeElapsed).Duration() > ThirtySeconds)
				{
					OnThirtySecondsElapsed(args);
					thirtySecondTimerLastTimeElapsed = signalTimeUtc;
				}

				if ((signalTimeUtc - fiveSecondTimerLastTimeElapsed).Duration() > FiveSeconds)
				{
					OnFiveSecondsElapsed(args);
					fiveSecondTimerLastTimeElapsed = signalTimeUtc;
				}

				// Fires whenever the UTC minute number changes, so it follows the wall clock
				// rather than elapsed time.
				if (signalTimeUtc.Minute != alignedToMinutesTimerLastMinuteElapsed)
				{
					OnAlignedMinuteElapsed(args);
					alignedToMinutesTimerLastMinuteElapsed = signalTimeUtc.Minute;
				}

				OnSecondElapsed(args);

				// Re-armed only while not stopped, so a Stop during the handlers ends the chain.
				if (Thread.VolatileRead(ref stopped) == 0)
					timer.Change(Second, -1);
			}
		}
		
		private void OnSecondElapsed(TickerEventArgs e)
		{
			this.SecondElapsed?.Invoke(this, e);
		}

		private void OnFiveSecondsElapsed(TickerEventArgs e)
		{
			this.FiveSecondsElapsed?.Invoke(this, e);
		}

		private void OnThirtySecondsElapsed(TickerEventArgs e)
		{
			this.ThirtySecondsElapsed?.Invoke(this, e);
		}

		private void OnMinuteElapsed(TickerEventArgs e)
		{
			this.MinuteElapsed?.Invoke(this, e);
		}

		private void OnAlignedMinuteElapsed(TickerEventArgs e)
		{
			this.AlignedMinuteElapsed?.Invoke(this, e);
		}

		private void OnHourElapsed(TickerEventArgs e)
		{
			this.HourElapsed?.Invoke(this, e);
		}

		private void OnHourPassedElapsed(TickerEventArgs e)
		{
			this.HourPassedElapsed?.Invoke(this, e);
		}

		private const int Second = 1000;

		private readonly TimeSpan FiveSeconds = new TimeSpan(0, 0, 5);
		private readonly TimeSpan ThirtySeconds = new TimeSpan(0, 0, 30);
		private readonly TimeSpan Minute = new TimeSpan(0, 1, 0);
		private readonly TimeSpan Hour = new TimeSpan(1, 0, 0);

		private readonly object sync = new object();

		private int stopped;
		
		private DateTime fiveSecondTimerLastTimeElapsed;
		private DateTime thirtySecondTimerLastTimeElapsed;
		private DateTime minuteTimerLastTimeElapsed;
		private int alignedToMinutesTimerLastMinuteElapsed;
		private DateTime hourTimerLastTimeElapsed;
		private TimeSpan timeUntilHourPassed;
		private DateTime hourPassedTimerLastTimeElapsed;

		private readonly Timer timer;

		/// <summary>
		/// Once stopped, Start does nothing; a second Start before Stop resets every baseline.
		/// </summary>
		public void Start()
		{
			if (Thread.VolatileRead(ref stopped) == 1)
			{
				return;
			}

			lock (sync)
			{
				if (stopped == 1)
				{
					return;
				}

				var now = DateTime.UtcNow;
				fiveSecondTimerLastTimeElapsed = now;
				thirtySecondTimerLastTimeElapsed = now;
				minuteTimerLastTimeElapsed = now;
				alignedToMinutesTimerLastMinuteElapsed = now.Minute;
				hourTimerLastTimeElapsed = now;
				hourPassedTimerLastTimeElapsed = now;

				DateTime nextHour = now.TruncateTime().AddHours(now.Hour + 1);
				// The first top-of-hour event waits only the gap to nextHour; for example, 10:40
				// with nextHour 11:00 gives 20 minutes.
				timeUntilHourPassed = (nextHour - now).Duration();

				timer.Change(Second, -1);
			}
		}

		public void Stop()
		{
			if (Interlocked.Exchange(ref stopped, 1) == 1)
			{
				return;
			}

			// Disposal takes the lock on a pool thread, so it waits for a running callback without
			// blocking the caller.
			Task.Run(DoStop);
		}

		private void DoStop()
		{
			lock (sync)
				timer.Dispose();
		}
	}
}
