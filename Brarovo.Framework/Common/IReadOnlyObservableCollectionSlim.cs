using System.Collections.Generic;
using System.Collections.Specialized;

namespace Brarovo.Framework.Common
{
    /// <summary>A read-only collection that tells of its changes.</summary>
    public interface IReadOnlyObservableCollectionSlim<out T> : IReadOnlyCollection<T>, INotifyCollectionChanged
    {
    }
}
