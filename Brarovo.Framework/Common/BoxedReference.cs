using System.Collections;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>One item as a read-only collection of one, so a single item can go where batches go.</summary>
    public sealed class BoxedReference<T> : IReadOnlyCollection<T>
    {
        private readonly T value;

        public BoxedReference(T value)
        {
            this.value = value;
        }

        public int Count => 1;

        public IEnumerator<T> GetEnumerator()
        {
            yield return value;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
