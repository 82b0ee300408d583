using System;

namespace Brarovo.CashServer.Services.Core
{
    /// <summary>
    /// Интервал запланированноного времени
    /// </summary>
    public struct DateInterval : IEquatable<DateInterval>
    {
        /// <summary>
        /// Invariant: begin &lt;= end. The default struct value has both set to DateTime.MinValue,
        /// which is a zero-length interval.
        /// </summary>
        private readonly DateTime begin;
        private readonly DateTime end;
        public DateInterval(DateTime begin, DateTime end)
        {
            // Equal bounds are allowed and give a zero-length interval.
            if (end < begin)
            {
                throw new ArgumentException("Begin of time interval cannot be greater than end of time interval");
            }

            this.begin = begin;
            this.end = end;
        }

        /// <param name="begin">Момент начала интервала времени.</param>
        /// <param name="length">Длина интервала времени. Если интервала нулевой длины, границы интервала совпадут.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="length" /> отрицательный.</exception>
        public DateInterval(DateTime begin, TimeSpan length)
        {
            if (length < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "Length of time interval cannot be less than zero");
            }
            this.begin = begin;
            // A length that pushes the end past DateTime.MaxValue throws on the addition.
            end = begin + length;
        }

        /// <summary>
        /// Время начала интервала (включительно)
        /// </summary>
        public DateTime Begin => begin;

        /// <summary>
        /// Время конца интервала (включительно)
        /// </summary>
        public DateTime End => end;

        /// <summary>
        /// Длина интервала
        /// </summary>
        public TimeSpan Length => end - begin;

        /// <summary>
        /// Сравнивает данный экземпляр с указанным объектом.
        /// </summary>
        /// <returns>
        /// <c>true</c> если <c>obj</c> — это экземпляр <see cref="DateInterval"/>, представляющий то же время и так содержится в нем, что и данный экземпляр, и <c>false</c> в противном случае.
        /// </returns>
        /// <param name="other">Объект для сравнения с данным экземпляром. </param><filterpriority>2</filterpriority>
        public override bool Equals(object other)
        {
            // Only an exact DateInterval counts as equal; a boxed value of any other type returns
            // false.
            if (other == null)
                return false;

            if (other.GetType() != typeof(DateInterval))
                return false;

            return Equals((DateInterval)other);
        }

        public override int GetHashCode()
        {
            // 397 is an odd multiplier, so swapping begin and end usually changes the hash.
            return begin.GetHashCode() * 397 ^ end.GetHashCode();
        }

        /// <summary>
        /// Индикирует, равен ли данный экземпляр указанному объекту <see cref="DateInterval"/>.
        /// </summary>
        /// <returns>
        /// Возвращает <c>true</c>, если <c>other</c> и данный экземпляр представляют одно и то же время, и <c>false</c> в противном случае.
        /// </returns>
        /// <param name="other">Объект <see cref="DateInterval"/> для сравнения с данным экземпляром. </param>
        public bool Equals(DateInterval other)
        {
            // Compares DateTime values, which ignores Kind, so Local and Utc values with the same
            // ticks are equal.
            return begin == other.begin && end == other.end;
        }

        /// <summary>
        /// Проверяет, пересекается ли данный интервал с указанным
        /// </summary>
        /// <param name="other">Интервал для проверки</param>
        /// <returns>True, если интервалы пересекаются, иначе false</returns>
        public bool IntersectWith(DateInterval other)
        {
            // The comparison is strict, so intervals that only touch, such as 10:00-11:00 and
            // 11:00-12:00, do not intersect.
            return Math.Max(Begin.Ticks, other.Begin.Ticks) < Math.Min(End.Ticks, other.End.Ticks);
        }

        /// <summary>
        /// Вычисляет длину пересечений текущего интервала с указанным
        /// </summary>
        /// <param name="other">Интервал для проверки</param>
        public TimeSpan IntersectionLength(DateInterval other)
        {
            var start = Math.Max(Begin.Ticks, other.Begin.Ticks);
            var end = Math.Min(End.Ticks, other.End.Ticks);
            // Touching or separate intervals give zero, for example 10:00-12:00 with 11:00-13:00
            // gives 1h.
            return end > start ? TimeSpan.FromTicks(end - start) : TimeSpan.Zero;
        }

        /// <summary>
        /// Вычисление интервала пересечения с указанным интервалом
        /// </summary>
        public DateInterval? Intersection(DateInterval other)
        {
            DateTime start = DateTimeUtils.Max(Begin, other.Begin);
            DateTime end = DateTimeUtils.Min(End, other.End);

            // Unlike IntersectWith, touching intervals return a zero-length interval here, not
            // null.
            if (end < start)
                return null;

            return new DateInterval(start, end);
        }

        /// <summary>
        /// Сравнивает два объекта <see cref="DateInterval"/>.
        /// </summary>
        /// <returns>
        /// <c>true</c>, если <c>left</c> и <c>right</c> представляют одно и то же время, и <c>false</c> в противном случае.
        /// </returns>
        /// <param name="left">Левый <see cref="DateInterval"/>.</param><param name="right">Правый <see cref="DateInterval"/>.</param>
        public static bool operator ==(DateInterval left, DateInterval right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Сравнивает два объекта <see cref="DateInterval"/>.
        /// </summary>
        /// <returns>
        /// <c>true</c>, если <c>left</c> и <c>right</c> НЕ представляют одно и то же время, и <c>false</c> в случае одинакового времени.
        /// </returns>
        /// <param name="left">Левый <see cref="DateInterval"/>.</param><param name="right">Правый <see cref="DateInterval"/>.</param>
        public static bool operator !=(DateInterval left, DateInterval right)
        {
            return !left.Equals(right);
        }
    }
}
