/*
 * Immutable peak-time interval for a set of weekdays, built from a data-layer interval. Two
 * intervals are equal when they have the same begin, the same end and the same days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	public sealed class TimePeakInterval : ITimePeakInterval
	{
		#region Свойства

		public TimeSpan Begin { get { return begin; } }

		public TimeSpan End { get { return end; } }

		public ICollection<DayOfWeek> DaysOfWeek { get { return daysOfWeek; } }

		#endregion

		#region Конструкторы

		private TimePeakInterval()
		{}

		public TimePeakInterval (Brarovo.Data.TimePeakInterval source)
		{
			this.begin = source.Begin.ToTimeSpan();
			var endTime = source.End.ToTimeSpan();
			// A zero end means the end of the day, so 18:00 to 00:00 is stored as 18:00 to
			// 1.00:00:00.
			this.end = endTime == TimeSpan.Zero ? TimeSpan.FromDays(1) : endTime;
			this.daysOfWeek.Set(source.DaysOfWeek.Select(WeekDays.ToDayOfWeek));
		}

		#endregion

		#region Вспомогательные свойства и методы

		private readonly TimeSpan begin;
		private readonly TimeSpan end;
		/// <summary>
		/// Created by its initializer, so the set exists even after the private constructor, and it
		/// holds each day once.
		/// </summary>
		private readonly HashSet<DayOfWeek> daysOfWeek = new HashSet<DayOfWeek>();

		private bool Equals(TimePeakInterval other)
		{
			// Both sides are sets, so equal counts plus every day of this one being in the other
			// means the sets match.
			return begin == other.begin && end == other.end && daysOfWeek.Count == other.daysOfWeek.Count &&
				daysOfWeek.All(dayOfWeek => other.DaysOfWeek.Contains(dayOfWeek));
		}

		#endregion

		#region Переопределенные методы

		public override bool Equals (object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return ReferenceEquals(this, obj) || obj is TimePeakInterval && Equals((TimePeakInterval)obj);
		}

		public override int GetHashCode ()
		{
			unchecked
			{
				int hashCode = begin.GetHashCode();
				hashCode = (hashCode * 397) ^ end.GetHashCode();
				// Only the day count enters the hash, so equal intervals hash alike, and intervals
				// differing only in which days share a hash.
				hashCode = (hashCode * 397) ^ daysOfWeek.Count.GetHashCode();
				return hashCode;
			}
		}

		#endregion
	}
}
