/*
 * Provides a single process-wide clock built on a one-shot System.Threading.Timer that fires about
 * once a second and is re-armed at the end of each callback. From every tick it derives slower
 * events by comparing the current UTC time with the time each event last fired. Start must be
 * called to arm the timer, because the constructor leaves it idle. Stop is one-way: once it has
 * run, Start returns immediately and the timer is disposed on a pool thread. All timestamps are
 * read and written under the sync lock, and handlers run on the timer thread inside that lock, so
 * a slow handler delays the next tick.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.Common;

namespace IxteMex.Common.Ui.Core
{
    #region Events

    /// <summary>
    /// Event data carrying the tick time converted to local time. Its constructor is internal, so
    /// only this assembly can create instances.
    /// </summary>
    public sealed class TickerEventArgs : EventArgs
    {
        private readonly DateTime signalTime;

        internal TickerEventArgs(DateTime signalTime)
        {
            this.signalTime = signalTime;
        }

        /// <summary>
        /// Время, в которое был послан сигнал. Время указано в местном часовом поясе.
        /// </summary>
        public DateTime SignalTime => signalTime;
    }

    #endregion

    public sealed class Ticker
    {
        private Ticker()
        {
            // The timer is created without a due time, so it does not fire until Start calls
            // Change.
            timer = new Timer(TimerCallback);
        }

        /// <summary>
        /// Created eagerly; the private constructor makes this the only instance.
        /// </summary>
        public static readonly Ticker Instance = new Ticker();

        #region Events

        public event TickerEventHandler SecondElapsed;

        public event TickerEventHandler MinuteElapsed;

        /// <summary>
        /// Fires when the minute component of the UTC clock changes, so it tracks minute
        /// boundaries, while MinuteElapsed counts 60 seconds from Start.
        /// </summary>
        public event TickerEventHandler AlignedMinuteElapsed;

        public event TickerEventHandler FiveSecondsElapsed;

        public event TickerEventHandler ThirtySecondsElapsed;

        public event TickerEventHandler HourElapsed;

        /// <summary>
        /// The first firing comes at the next whole hour computed by Start; HourElapsed instead
        /// counts full hours from Start.
        /// </summary>
        public event TickerEventHandler HourPassedElapsed;

        #endregion

        private void TimerCallback(object d)
        {
            // Intervals are measured in UTC so that local clock shifts do not distort them;
            // subscribers receive the local time.
            DateTime now = DateTime.UtcNow;
            TickerEventArgs e =
                new TickerEventArgs(now.ToLocalTime());

            lock (sync)
            {
                // This is rechecked inside the lock because Stop sets the flag without taking it.
                if (stopped == 1)
                    return;

                // Example: if Start leaves 40 minutes until the hour, the first tick more than 40
                // minutes later fires the event. After that the wait is one full hour, counted
                // from the tick that fired rather than from the top of the hour.
                if (((now - hourPassedTimerLastTimeElapsed).Duration() > timeUntilHourPassed))
                {
                    OnHourPassedElapsed(e);
                    timeUntilHourPassed = Hour;
                    hourPassedTimerLastTimeElapsed = now;
                }

                if ((now - hourTimerLastTimeElapsed).Duration() > Hour)
                {
                    OnHourElapsed(e);
                    hourTimerLastTimeElapsed = now;
                }

                if ((now - minuteTimerLastTimeElapsed).Duration() > Minute)
                {
                    OnMinuteElapsed(e);
                    minuteTimerLastTimeElapsed = now;
                }

                if ((now - thirtySecondTimerLastTimeElapsed).Duration() > ThirtySeconds)
                {
                    OnThirtySecondsElapsed(e);
                    thirtySecondTimerLastTimeElapsed = now;
                }

                if ((now - fiveSecondTimerLastTimeElapsed).Duration() > FiveSeconds)
                {
                    OnFiveSecondsElapsed(e);
                    fiveSecondTimerLastTimeElapsed = now;
                }

                // Only the minute number (0–59) is compared, which is enough because ticks come
                // about every second.
                if (now.Minute != alignedToMinutesTimerLastMinuteElapsed)
                {
                    OnAlignedMinuteElapsed(e);
                    alignedToMinutesTimerLastMinuteElapsed = now.Minute;
                }

                // Fires on every tick, after any slower events due on the same tick.
                OnSecondElapsed(e);

                // Re-arming one-shot after the handlers means callbacks never overlap; the
                // effective period is one second plus the callback's run time.
                if (Thread.VolatileRead(ref stopped) == 0)
                    timer.Change(Second, Timeout.Infinite);
            }
        }

        private void OnSecondElapsed(TickerEventArgs e)
        {
            var handler = SecondElapsed;

            if (handler != null)
                handler(this, e);
        }

        private void OnFiveSecondsElapsed(TickerEventArgs e)
        {
            var handler = FiveSecondsElapsed;

            if (handler != null)
                handler(this, e);
        }

        private void OnThirtySecondsElapsed(TickerEventArgs e)
        {
            var handler = ThirtySecondsElapsed;

            if (handler != null)
                handler(this, e);
        }

        private void OnMinuteElapsed(TickerEventArgs e)
        {
            var handler = MinuteElapsed;

            if (handler != null)
                handler(this, e);
        }

        private void OnAlignedMinuteElapsed(TickerEventArgs e)
        {
            var handler = AlignedMinuteElapsed;

            if (handler != null)
                handler(this, e);
        }

        private void OnHourElapsed(TickerEventArgs e)
        {
            var handler = HourElapsed;

            if (handler != null)
                handler(this, e);
        }

        private void OnHourPassedElapsed(TickerEventArgs e)
        {
            var handler = HourPassedElapsed;

            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Arms the timer and resets every interval baseline. Calling it again while running
        /// restarts all the counts.
        /// </summary>
        public void Start()
        {
            // This lock-free read is a fast exit for the stopped state, which is irreversible.
            if (Thread.VolatileRead(ref stopped) == 1)
                return;

            lock (sync)
            {
                if (stopped == 1)
                    return;

                DateTime now = DateTime.UtcNow;
                // Every baseline starts at now, so each interval event first fires one full
                // interval after Start.
                fiveSecondTimerLastTimeElapsed = now;
                thirtySecondTimerLastTimeElapsed = now;
                minuteTimerLastTimeElapsed = now;
                alignedToMinutesTimerLastMinuteElapsed = now.Minute;
                hourTimerLastTimeElapsed = now;
                hourPassedTimerLastTimeElapsed = now;
                // Adds now.Hour + 1 hours to the truncated time. If TruncateTime yields the start
                // of the day, 10:20 UTC gives 11:00 and a wait of 40 minutes.
                DateTime truncatedDate = now.TruncateTime().AddHours(now.Hour + 1);
                timeUntilHourPassed = (truncatedDate - now).Duration();
                timer.Change(Second, Timeout.Infinite);
            }
        }

        public void Stop()
        {
            // Interlocked.Exchange makes Stop idempotent; only the first call schedules disposal.
            if (Interlocked.Exchange(ref stopped, 1) == 1)
                return;

			// Disposal runs on a pool thread so Stop does not block while a callback holds the
			// lock.
			Task.Run(new Action(DoStop));
        }

        private void DoStop()
        {
            // Taking the lock waits for any callback in progress before the timer is disposed.
            lock (sync)
                timer.Dispose();
        }

        /// <summary>
        /// Milliseconds, as Timer.Change expects.
        /// </summary>
        private const int Second = 1000;
        private readonly TimeSpan FiveSeconds = new TimeSpan(0, 0, 5);
        private readonly TimeSpan ThirtySeconds = new TimeSpan(0, 0, 30);
        private readonly TimeSpan Minute = new TimeSpan(0, 1, 0);
        private readonly TimeSpan Hour = new TimeSpan(1, 0, 0);
        private readonly object sync = new object();
        /// <summary>
        /// 0 means running or not yet started, 1 means stopped. It is written with Interlocked and
        /// read with VolatileRead outside the lock.
        /// </summary>
        private int stopped;
        private DateTime fiveSecondTimerLastTimeElapsed;
        private DateTime thirtySecondTimerLastTimeElapsed;
        private DateTime minuteTimerLastTimeElapsed;
        private int alignedToMinutesTimerLastMinuteElapsed;
        private DateTime hourTimerLastTimeElapsed;
        /// <summary>
        /// The wait before the first HourPassedElapsed; it becomes Hour after that firing.
        /// </summary>
        private TimeSpan timeUntilHourPassed;
        private DateTime hourPassedTimerLastTimeElapsed;
        private readonly Timer timer;
 
    }
}
