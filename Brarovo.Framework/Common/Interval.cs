using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// A closed interval [Start, End] of comparable values.
    /// Two intervals that only touch at an end do not intersect.
    /// </summary>
    public sealed class Interval<T> where T : IComparable<T>
    {
        public Interval(T start, T end)
        {
            Start = start;
            End = end;
        }

        public T Start { get; }

        public T End { get; }

        /// <summary>Whether the value lies within the interval, ends included.</summary>
        public bool Includes(T value)
        {
            return Comparer<T>.Default.Compare(Start, value) <= 0 && Comparer<T>.Default.Compare(value, End) <= 0;
        }

        /// <summary>Whether [start, end] overlaps this interval by more than a touching end.</summary>
        public bool Intersects(T start, T end)
        {
            return Comparer<T>.Default.Compare(Start, end) < 0 && Comparer<T>.Default.Compare(start, End) < 0;
        }

        public bool Intersects(Interval<T> other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            return Intersects(other.Start, other.End);
        }
    }
}
