using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>Three values that are equal when all their parts are.</summary>
    [Serializable]
    public sealed class Triplet<TFirst, TSecond, TThird> : IEquatable<Triplet<TFirst, TSecond, TThird>>
    {
        public Triplet(TFirst first, TSecond second, TThird third)
        {
            First = first;
            Second = second;
            Third = third;
        }

        public TFirst First { get; }

        public TSecond Second { get; }

        public TThird Third { get; }

        public bool Equals(Triplet<TFirst, TSecond, TThird> other)
        {
            return other != null
                   && EqualityComparer<TFirst>.Default.Equals(First, other.First)
                   && EqualityComparer<TSecond>.Default.Equals(Second, other.Second)
                   && EqualityComparer<TThird>.Default.Equals(Third, other.Third);
        }

        public override bool Equals(object obj) => Equals(obj as Triplet<TFirst, TSecond, TThird>);

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = EqualityComparer<TFirst>.Default.GetHashCode(First);
                hash = hash * 397 ^ EqualityComparer<TSecond>.Default.GetHashCode(Second);
                return hash * 397 ^ EqualityComparer<TThird>.Default.GetHashCode(Third);
            }
        }

        public override string ToString() => "(" + First + ", " + Second + ", " + Third + ")";
    }
}
