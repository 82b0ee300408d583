/*
 * Orders entity revisions by timestamp first and by id only when timestamps are equal. For
 * example, (10, any id) sorts before (11, any id). Equality needs both fields to match, which
 * agrees with CompareTo returning 0, so the type can serve both as a sort key and as a dictionary
 * key.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public struct CommonEntityRevision : IComparable<CommonEntityRevision>, IEquatable<CommonEntityRevision>
    {
        private readonly long timestamp;
        private readonly Guid id;

        public CommonEntityRevision(long timestamp, Guid id)
        {
            this.id = id;
            this.timestamp = timestamp;
        }

        public int CompareTo(CommonEntityRevision other)
        {
            var r = timestamp.CompareTo(other.timestamp);
            if (r == 0)
                r = id.CompareTo(other.id);
            return r;
        }

        public bool Equals(CommonEntityRevision other)
        {
            return timestamp == other.timestamp && id == other.id;
        }

        public override bool Equals(object obj)
        {
            return obj is CommonEntityRevision && Equals((CommonEntityRevision)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (timestamp.GetHashCode() * 397) ^ id.GetHashCode();
            }
        }

        public static bool operator ==(CommonEntityRevision x, CommonEntityRevision y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(CommonEntityRevision x, CommonEntityRevision y)
        {
            return !x.Equals(y);
        }
    }
}
