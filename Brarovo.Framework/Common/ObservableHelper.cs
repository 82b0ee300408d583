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

        /// <summary>
        /// The first item, then nothing until the interval has passed since the last item passed on
        /// (the items in between are dropped).
        /// </summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan interval) =>
            Observable.Create<T>(observer =>
            {
                var gate = new object();
                System.Diagnostics.Stopwatch sinceLast = null;
                return source.Subscribe(
                    item =>
                    {
                        lock (gate)
                        {
                            if (sinceLast != null && sinceLast.Elapsed < interval)
                                return;
                            sinceLast = System.Diagnostics.Stopwatch.StartNew();
                            observer.OnNext(item);
                        }
                    },
                    observer.OnError,
                    observer.OnCompleted);
            });
    }
}
