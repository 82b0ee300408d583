using System;
using System.Diagnostics;

namespace Brarovo.Framework.Src
{
    /// <summary>
    /// A moment on this process's monotonic clock (not moved by changes of the wall clock), for
    /// measuring how long ago something happened. The difference of two stamps is a TimeSpan.
    /// </summary>
    public struct TimeStamp : IComparable<TimeStamp>, IEquatable<TimeStamp>
    {
        /// <summary>Far enough back that any timeout counts as passed, near enough that no difference overflows.</summary>
        private static readonly TimeStamp Oldest = new TimeStamp(long.MinValue / 2);

        private readonly long ticks;

        private TimeStamp(long ticks)
        {
            this.ticks = ticks;
        }

        public static TimeStamp Now()
        {
            return new TimeStamp((long)(Stopwatch.GetTimestamp() * ((double)TimeSpan.TicksPerSecond / Stopwatch.Frequency)));
        }

        /// <summary>A stamp older than any <see cref="Now"/>: "never happened".</summary>
        public static TimeStamp GetOldestTime() => Oldest;

        public int CompareTo(TimeStamp other) => ticks.CompareTo(other.ticks);

        public bool Equals(TimeStamp other) => ticks == other.ticks;

        public override bool Equals(object obj) => obj is TimeStamp other && Equals(other);

        public override int GetHashCode() => ticks.GetHashCode();

        public static TimeSpan operator -(TimeStamp later, TimeStamp earlier) => new TimeSpan(later.ticks - earlier.ticks);

        public static TimeStamp operator -(TimeStamp stamp, TimeSpan span) => new TimeStamp(stamp.ticks - span.Ticks);

        public static TimeStamp operator +(TimeStamp stamp, TimeSpan span) => new TimeStamp(stamp.ticks + span.Ticks);

        public static bool operator ==(TimeStamp a, TimeStamp b) => a.ticks == b.ticks;

        public static bool operator !=(TimeStamp a, TimeStamp b) => a.ticks != b.ticks;

        public static bool operator <(TimeStamp a, TimeStamp b) => a.ticks < b.ticks;

        public static bool operator >(TimeStamp a, TimeStamp b) => a.ticks > b.ticks;

        public static bool operator <=(TimeStamp a, TimeStamp b) => a.ticks <= b.ticks;

        public static bool operator >=(TimeStamp a, TimeStamp b) => a.ticks >= b.ticks;
    }
}
