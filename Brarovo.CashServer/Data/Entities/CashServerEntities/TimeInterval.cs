/*
 * Immutable time-of-day interval built from a schedule item and compared by value on its From and
 * To bounds.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	public sealed class TimeInterval : ITimeInterval, IEquatable<TimeInterval>
	{
		private readonly TimeSpan from;
		private readonly TimeSpan to;

		private TimeInterval()
		{
		}

		public TimeInterval (PeriodScheduleItem source)
		{
			from = source.Begin;
			// An end of zero is read as the end of the day: Begin 22:00 and End 00:00 give From
			// 22:00 and To 1.00:00:00, so the interval runs to midnight.
			to = source.End == TimeSpan.Zero ? TimeSpan.FromDays (1) : source.End;
		}

		public TimeSpan From { get { return from; } }

		public TimeSpan To { get { return to; } }

		public override bool Equals (object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return ReferenceEquals (this, obj) || obj is TimeInterval && Equals ((TimeInterval) obj);
		}

		public bool Equals (TimeInterval other)
		{
			return other.To == to && other.From == @from;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (@from.GetHashCode()*397) ^ to.GetHashCode();
			}
		}
	}
}
