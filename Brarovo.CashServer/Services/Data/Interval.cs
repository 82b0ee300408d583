/*
 * Immutable time window on one day of the week, used to test whether a given week time falls
 * inside it. Two intervals are equal when day, begin and end all match, and GetHashCode and the ==
 * and != operators follow the same rule.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Интервал, определяющий действие какого-то правила
    /// </summary>
    public sealed class Interval : IEquatable<Interval>
    {
        private readonly DayOfWeek day;

        private readonly TimeSpan begin;

        private readonly TimeSpan end;

        // для сериализации
        private Interval()
        {
        }

        public Interval(DayOfWeek day, TimeSpan begin, TimeSpan end)
        {
            this.day = day;
            this.begin = begin;
            this.end = end;
        }

        /// <summary>
        /// Builds an interval from a RateInterval by converting its day, begin and end. A null
        /// interval throws ArgumentNullException.
        /// </summary>
        internal Interval(RateInterval interval)
        {
            if (interval == null)
                throw new ArgumentNullException("interval");

            day = interval.DayOfWeek.ToDayOfWeek();
            begin = interval.Begin.ToTimeSpan();
            end = interval.End.ToTimeSpan();
        }

        /// <summary>
        /// День недели
        /// </summary>
        public DayOfWeek Day
        {
            get { return day; }
        }

        /// <summary>
        /// Начало интервала
        /// </summary>
        public TimeSpan Begin
        {
            get { return begin; }
        }

        /// <summary>
        /// Конец интервала
        /// </summary>
        public TimeSpan End
        {
            get { return end; }
        }

        /// <summary>
        /// Входит ли указанное время в интервал
        /// </summary>
        public bool Includes(WeekTime weekTime)
        {
            // The day must match exactly, so a window never reaches into another day.
            if (weekTime.DayOfWeek != day)
                return false;
            // Begin is inclusive and end is exclusive. With begin 10:00 and end 12:00, both 10:00
            // and 11:59 are inside, while 12:00 is not. When end is not after begin, no time
            // matches.
            return weekTime.TimeOfDay >= begin && weekTime.TimeOfDay < end;
        }

        public bool Equals(Interval other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return day == other.day && begin == other.begin && end == other.end;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj is Interval && Equals((Interval)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from the day's enum value (Monday is 1), then folds in begin and end by
                // multiplying by 397 and XOR-ing, wrapping on overflow.
                var hashCode = (int)day;
                hashCode = (hashCode * 397) ^ begin.GetHashCode();
                hashCode = (hashCode * 397) ^ end.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(Interval left, Interval right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Interval left, Interval right)
        {
            return !Equals(left, right);
        }
    }
}
