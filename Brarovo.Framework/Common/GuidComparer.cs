using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>Compares ids without boxing them.</summary>
    public sealed class GuidComparer : IEqualityComparer<Guid>, IComparer<Guid>
    {
        public static readonly GuidComparer Default = new GuidComparer();

        private GuidComparer()
        {
        }

        public bool Equals(Guid x, Guid y) => x.Equals(y);

        public int GetHashCode(Guid id) => id.GetHashCode();

        public int Compare(Guid x, Guid y) => x.CompareTo(y);
    }
}
