/*
 * Keeps a time interval as Begin, an optional End and an optional Length, and keeps the three
 * consistent through property-changed callbacks. Moving Begin past End pulls End along. Moving End
 * before Begin pulls Begin back. Setting End to null clears Length, and setting Length recomputes
 * End from Begin. These callbacks re-enter one another, because each one assigns another of the
 * properties. Intervals are ordered by Begin and then by End, and an open End counts as the
 * current time.
 */
using System;
using System.Windows;
using Brarovo.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework;

namespace IxteMex.Model.TimeManagement
{
    internal sealed class TimeIntervalModel : ModelBase<TimeIntervalModel>, ITimeIntervalModel
    {
        public static readonly DependencyProperty BeginProperty =
            Register<DateTime>(o => o.Begin, BeginChanged_UpdateCache);

        public static readonly DependencyProperty EndProperty =
            Register<DateTime?>(o => o.End, EndChanged_UpdateCache);

        public static readonly DependencyProperty LengthProperty =
            Register<TimeSpan?>(o => o.Length, LengthChanged_UpdateCache);

        /// <summary>
        /// Both values go through RoundToMinutes. Begin is assigned before End, so the End callback
        /// computes Length against the final Begin.
        /// </summary>
        public TimeIntervalModel(DateTime begin, DateTime? end)
        {
            Begin = begin.RoundToMinutes();
            End = end.RoundToMinutes();
        }

        /// <summary>
        /// An open interval (End null) stays open when Begin moves. For example, with End at 10:00,
        /// moving Begin to 10:30 first sets End to 10:30, and Length then becomes zero.
        /// </summary>
        private void BeginPropertyChanged()
        {
            if (End == null)
                return;

            if (Begin > End.GetValueOrDefault())
            {
                End = Begin;
            }

            // Assigning Length starts its callback, which sets End to Begin plus Length, which is
            // the same End as before.
            Length = End - Begin;
        }

        /// <summary>
        /// For example, with Begin at 10:00, setting End to 09:00 moves Begin to 09:00 and Length
        /// becomes zero. Setting End to null sets Length to null.
        /// </summary>
        private void EndPropertyChanged()
        {
            if (End == null)
            {
                Length = null;
                return;
            }

            if (End < Begin)
            {
                Begin = End.Value;
            }

            Length = End - Begin;
        }

        /// <summary>
        /// For example, with Begin at 10:00 and Length at 1:30, End becomes 11:30. A null Length
        /// makes the interval open.
        /// </summary>
        private void LengthPropertyChanged()
        {
            End = Length != null
                      ? Begin.Add(Length.Value)
                      : null;
        }

        /// <summary>
        /// A null Length, which means an open interval, gives a zero-length DateInterval that
        /// starts at Begin.
        /// </summary>
        public DateInterval TimeInterval
        {
            get { return new DateInterval(Begin, Length.GetValueOrDefault()); }
        }

        #region ITimeIntervalModel

        public DateTime Begin
        {
            get { return (DateTime) GetValue(BeginProperty); }
            set { SetValue(BeginProperty, value); }
        }

        public DateTime? End
        {
            get { return (DateTime?) GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }

        public TimeSpan? Length
        {
            get { return (TimeSpan?) GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// A null other compares as greater. If the Begin values differ, they decide. Otherwise a
        /// null End is replaced by DateTime.Now, and two null Ends compare as equal. For example,
        /// with the same Begin, an open interval sorts after one that ended in the past.
        /// </summary>
        public int CompareTo(ITimeIntervalModel other)
        {
            if (other == null)
                return 1;

            int result = Begin.CompareTo(other.Begin);
            if (result != 0)
                return result;

            DateTime thisEnd;
            if (End != null)
            {
                thisEnd = End.Value;
            }
            else if (other.End != null)
            {
                thisEnd = DateTime.Now;
            }
            else
            {
                return 0;
            }

            DateTime otherEnd = other.End ?? DateTime.Now;

            return thisEnd.CompareTo(otherEnd);
        }

        #endregion

        #region Comparable

        /// <summary>
        /// Anything that is not exactly a TimeIntervalModel, null included, compares as greater
        /// than this instance.
        /// </summary>
        public int CompareTo(object other)
        {
            if (other == null || other.GetType() != GetType())
                return 1;

            return CompareTo((TimeIntervalModel) other);
        }

        #endregion

        #region ValueChangedCallbacks

        /// <summary>
        /// These static callbacks only forward to the instance methods above, which hold the logic
        /// that keeps the interval consistent.
        /// </summary>
        private static void BeginChanged_UpdateCache(TimeIntervalModel self, DpChangedEventArgs<DateTime> e)
        {
            self.BeginPropertyChanged();
        }

        private static void EndChanged_UpdateCache(TimeIntervalModel self, DpChangedEventArgs<DateTime?> e)
        {
            self.EndPropertyChanged();
        }

        private static void LengthChanged_UpdateCache(TimeIntervalModel self, DpChangedEventArgs<TimeSpan?> e)
        {
            self.LengthPropertyChanged();
        }

        #endregion
    }
}
