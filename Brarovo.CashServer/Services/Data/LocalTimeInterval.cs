using System;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Местный временной интервал в пределах одних суток, без учёта дня недели.
    /// </summary>
    /// <remarks>
    /// Интервал включает в себя <see cref="Begin"/> и исключает <see cref="End"/>.
    /// </remarks>
    public sealed class LocalTimeInterval : IEquatable<LocalTimeInterval>
    {
        private readonly TimeSpan begin;
        
        private readonly TimeSpan end;

        /// <summary>
        /// Для сериализации.
        /// </summary>
        private LocalTimeInterval() {}

        /// <summary>
        /// Создаёт новый местный временной интервал в пределах одних суток, без учёта дня недели.
        /// </summary>
        /// <param name="begin">Начало интервала.</param>
        /// <param name="end">Конец интервала.</param>
        private LocalTimeInterval(TimeSpan begin, TimeSpan end)
        {
            // Create has already moved an end at or before begin to the next day, so this check
            // only catches calls that skip Create.
            if (begin >= end)
                throw new ArgumentOutOfRangeException("begin", begin, String.Format("Interval begin {0} cannot be greater than the end {1}.",  begin, end));
            // Begin must fall within the first day (Days == 0). End may reach up to 48 hours so
            // that an interval can cross midnight.
            if (begin.Days != 0)
                throw new ArgumentOutOfRangeException("begin", begin, "Interval begin must be less than 24 hours.");
            // Example: begin 22:00 and end 1.02:00 gives 4 hours, which is accepted. Anything
            // longer than a whole day is rejected.
            if (end - begin > TimeSpan.FromDays(1))
                throw new ArgumentOutOfRangeException("begin", begin, String.Format("Interval length cannot be greater than 24 hours ({0} - {1}).", begin, end));

            this.begin = begin;
            this.end = end;
        }

        /// <summary>
        /// Конвертирует из серверного класса <see cref="Brarovo.Data.LocalTimeInterval"/>.
        /// </summary>
        /// <param name="source">Исходный экземпляр <see cref="LocalTimeInterval"/>.
        /// </param>
        /// <returns>Итоговый экземпляр <see cref="LocalTimeInterval"/>.</returns>
        public static LocalTimeInterval ConvertFrom([CanBeNull] Brarovo.Data.LocalTimeInterval source)
        {
            return source == null ? null : Create(source.Begin, source.End);
        }

        /// <summary>
        /// Создаёт местный временной интервал.
        /// </summary>
        /// <param name="begin">Начало временного интервала.</param>
        /// <param name="end">Конец временного интервала.</param>
        /// <returns>Созданный экземпляр.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Интервал выходит за пределы одних суток.</exception>
        public static LocalTimeInterval Create(TimeSpan begin, TimeSpan end)
        {
            // An end at or before begin is taken to fall on the next day. Create(22:00, 02:00)
            // stores [22:00, 1.02:00). Equal bounds, such as (08:00, 08:00), give a full 24-hour
            // interval.
            return new LocalTimeInterval(begin, begin < end ? end : end.Add(TimeSpan.FromDays(1)));
        }

        /// <summary>
        /// Covers [00:00, 1.00:00). It is built directly because Create(0, 0) would give the same
        /// result by another route.
        /// </summary>
        public static readonly LocalTimeInterval WholeDay = new LocalTimeInterval(TimeSpan.Zero, TimeSpan.FromDays(1));

        /// <summary>
        /// Получает ближайший период действия, одна из границ которого начало или окончание указанного времени.
        /// </summary>
        /// <param name="currentTime">Указанное время.</param>
        /// <returns>Если <paramref name="currentTime"/> находится внутри этого временного интервала,
        /// то возвращает текущий период действия, в противном случае – ближайший следующий.</returns>
        public DateInterval GetCurrentOrNextDateInterval(DateTime currentTime)
        {
            // Because end is exclusive, a time of day at or after end means today's interval is
            // over and the next day's is used. Example: interval [09:00, 18:00) at 19:00 gives
            // 09:00 to 18:00 tomorrow. At 03:00 it gives 09:00 to 18:00 today, which is the next
            // interval rather than a current one.
            DateTime startDay = currentTime.TimeOfDay + TimeSpan.FromDays(1) < end
                ? currentTime.Date - TimeSpan.FromDays(1)
                : currentTime.TimeOfDay < end ? currentTime.Date : currentTime.Date + TimeSpan.FromDays(1);
            return new DateInterval(startDay + begin, startDay + end);
        }

        public bool Equals(LocalTimeInterval other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return begin.Equals(other.begin) && end.Equals(other.end);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as LocalTimeInterval);
        }

        public static bool operator ==(LocalTimeInterval left, LocalTimeInterval right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(LocalTimeInterval left, LocalTimeInterval right)
        {
            return !Equals(left, right);
        }

        public override int GetHashCode()
        {
            // Keep in step with Equals. Both bounds take part in the hash.
            return begin.GetHashCode() * 397 ^ end.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("[{0}, {1})", begin, end);
        }
    }
}
