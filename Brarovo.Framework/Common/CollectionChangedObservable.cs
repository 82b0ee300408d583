using System;
using System.Collections.Specialized;
using System.Reactive.Linq;

namespace Brarovo.Framework.Common
{
    public static class CollectionChangedObservable
    {
        /// <summary>
        /// The collection's CollectionChanged events as an observable; the handler is attached on
        /// subscription and detached when the subscription is disposed.
        /// </summary>
        public static IObservable<NotifyCollectionChangedEventArgs> CreateObservableForCollectionChanged(this INotifyCollectionChanged collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            return Observable
                .FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                    handler => collection.CollectionChanged += handler,
                    handler => collection.CollectionChanged -= handler)
                .Select(pattern => pattern.EventArgs);
        }
    }
}
