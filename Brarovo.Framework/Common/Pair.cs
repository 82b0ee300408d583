using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>Two values that are equal when both their parts are.</summary>
    [Serializable]
    public struct Pair<TFirst, TSecond> : IEquatable<Pair<TFirst, TSecond>>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; }

        public TSecond Second { get; }

        public void Deconstruct(out TFirst first, out TSecond second)
        {
            first = First;
            second = Second;
        }

        public bool Equals(Pair<TFirst, TSecond> other)
        {
            return EqualityComparer<TFirst>.Default.Equals(First, other.First)
                   && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
        }

        public override bool Equals(object obj) => obj is Pair<TFirst, TSecond> other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                return EqualityComparer<TFirst>.Default.GetHashCode(First) * 397 ^ EqualityComparer<TSecond>.Default.GetHashCode(Second);
            }
        }

        public override string ToString() => "(" + First + ", " + Second + ")";
    }
}
