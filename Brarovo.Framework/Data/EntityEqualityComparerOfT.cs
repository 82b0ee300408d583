using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Two objects are equal when both are null or both have the same id, whatever their instances.
    /// </summary>
    public sealed class EntityEqualityComparer<T> : IEqualityComparer<T>
        where T : class, IWithId<Guid>
    {
        public static readonly EntityEqualityComparer<T> Default = new EntityEqualityComparer<T>();

        private EntityEqualityComparer()
        {
        }

        public bool Equals(T x, T y)
        {
            if (ReferenceEquals(x, y))
                return true;
            return x != null && y != null && x.Id == y.Id;
        }

        public int GetHashCode(T obj)
        {
            return obj == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
