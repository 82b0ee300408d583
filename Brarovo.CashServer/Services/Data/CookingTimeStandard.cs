/*
 * Pair of cooking time standards, one for normal hours and one for peak hours, compared by value.
 * Two instances are equal when both TimeSpans match. The == operator goes through object.Equals,
 * so two null references compare equal and a null compared with an instance does not.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class CookingTimeStandard : IEquatable<CookingTimeStandard>
    {
        [UsedImplicitly, PublicAPI]
        public TimeSpan Normal { get { return normal; } }

        [UsedImplicitly, PublicAPI]
        public TimeSpan Peak { get { return peak; } }

        private readonly TimeSpan normal;
        private readonly TimeSpan peak;

        [UsedImplicitly]
        public CookingTimeStandard(TimeSpan normal, TimeSpan peak)
        {
            this.normal = normal;
            this.peak = peak;
        }

        private CookingTimeStandard()
        { }

        public bool Equals(CookingTimeStandard other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return normal == other.normal && peak == other.peak;
        }

        public override bool Equals(object obj)
        {
            // The type test fails for null and for other types, so either of them gives false
            // without reaching the cast.
            return obj is CookingTimeStandard && Equals((CookingTimeStandard)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same two values that Equals compares, so equal instances always produce
                // equal hash codes.
                return (Normal.GetHashCode() * 397) ^ Peak.GetHashCode();
            }
        }

        public static bool operator ==(CookingTimeStandard left, CookingTimeStandard right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(CookingTimeStandard left, CookingTimeStandard right)
        {
            return !Equals(left, right);
        }
    }
}
