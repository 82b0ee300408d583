using System;
using System.Reactive.Linq;

namespace Brarovo.Framework.Common
{
    public static class ObservableHelper
    {
        /// <summary>
        /// The source's items up to and with the first one the predicate holds for; the sequence then
        /// completes (a deletion passed on once, then nothing more).
        /// </summary>
        public static IObservable<T> SkipAfter<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Observable.Create<T>(observer => source.Subscribe(
                item =>
                {
                    observer.OnNext(item);
                    if (predicate(item))
                        observer.OnCompleted();
                },
                observer.OnError,
                observer.OnCompleted));
    }
}
