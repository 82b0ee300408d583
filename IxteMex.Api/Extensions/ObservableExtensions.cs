/*
 * Provides Rx helpers for plugin notification streams. Two wrappers log around each delivery and
 * swallow any exception that the plugin's observer throws. A third helper hands each new
 * subscription to a callback. A fourth wrapper makes an observable usable across .NET Remoting
 * without lease expiry. In that remoting chain, SerializableObservable is the object that gets
 * serialized; on Subscribe it wraps the caller's observer in a by-reference
 * RemotableForeverObserver and passes it to the by-reference RemotableForeverObservable, which
 * returns a by-reference subscription handle.
 */
using System;
using System.Reactive.Linq;
using System.Runtime.Serialization;

using JetBrains.Annotations;
using log4net;

namespace IxteMex.Api.Extensions
{
    internal static class ObservableExtensions
    {
        [NotNull]
        public static IObservable<TSource> CatchToLog<TSource, TException>(
            this IObservable<TSource> source,
            [NotNull] string pluginName,
            [NotNull] string streamName,
            [NotNull] ILog log,
            [NotNull] Func<string, TException> createApiException)
            where TException : Exception
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (pluginName == null)
            {
                throw new ArgumentNullException(nameof(pluginName));
            }

            if (streamName == null)
            {
                throw new ArgumentNullException(nameof(streamName));
            }

            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            if (createApiException == null)
            {
                throw new ArgumentNullException(nameof(createApiException));
            }

            // Each subscriber gets its own subscription to the source, and the disposable it
            // receives is that source subscription, so disposing it detaches from the source.
            return Observable.Create<TSource>(observer => source.Subscribe(value =>
            {
                // An exception from the downstream OnNext is logged and dropped. One failing
                // plugin handler therefore does not end the stream, and later values keep flowing.
                // When the handler throws, the "End" debug line is skipped.
                try
                {
                    log.Debug($"Begin calling “{pluginName}” plugin's handler for {streamName}");
                    observer.OnNext(value);
                    log.Debug($"End calling “{pluginName}” plugin's handler for {streamName}");
                }
                catch (Exception ex)
                {
                    log.Warn(
                        $"Exception in “{pluginName}” plugin's OnNext handler for notification “{streamName}”: {ex}");
                }
            }, ex =>
            {
                try
                {
                    // The source error reaches the observer as a new exception built from the
                    // message alone, so the original exception type and stack trace are not passed
                    // on.
                    observer.OnError(createApiException(ex.Message));
                }
                catch (Exception nestedEx)
                {
                    log.Warn(
                        $"Exception in “{pluginName}” plugin's OnError handler for notification “{streamName}”: {nestedEx}");
                }
            }, () =>
            {
                // An exception thrown by the observer's completion handler is only logged.
                try
                {
                    observer.OnCompleted();
                }
                catch (Exception nestedEx)
                {
                    log.Warn(
                        $"Exception in “{pluginName}” plugin's OnCompleted handler for notification “{streamName}”: {nestedEx}");
                }
            }));
        }

        [NotNull]
        public static IObservable<string> CatchToLogCustom<TException>(
            [NotNull] this IObservable<(string, string)> source,
            [NotNull] string pluginName,
            [NotNull] string streamName,
            [NotNull] ILog log,
            [NotNull] Func<string, TException> createApiException)
            where TException : Exception
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (pluginName == null)
            {
                throw new ArgumentNullException(nameof(pluginName));
            }

            if (streamName == null)
            {
                throw new ArgumentNullException(nameof(streamName));
            }

            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            if (createApiException == null)
            {
                throw new ArgumentNullException(nameof(createApiException));
            }

            // Works like CatchToLog, except that each source value is a pair. Only the first
            // element is delivered; the second appears only as a tag in the log lines.
            return Observable.Create<string>(observer => source.Subscribe(value =>
            {
                try
                {
                    log.Debug($"Begin calling “{pluginName}” plugin's handler for {streamName} [{value.Item2}]");
                    observer.OnNext(value.Item1);
                    log.Debug($"End calling “{pluginName}” plugin's handler for {streamName} [{value.Item2}]");
                }
                catch (Exception ex)
                {
                    log.Warn(
                        $"Exception in “{pluginName}” plugin's OnNext handler for notification “{streamName}” [{value.Item2}]: {ex}");
                }
            }, ex =>
            {
                try
                {
                    // Error handling matches CatchToLog; the second element of the pair is not
                    // available here, so the error log line has no tag.
                    observer.OnError(createApiException(ex.Message));
                }
                catch (Exception nestedEx)
                {
                    log.Warn(
                        $"Exception in “{pluginName}” plugin's OnError handler for notification “{streamName}”: {nestedEx}");
                }
            }, () =>
            {
                try
                {
                    observer.OnCompleted();
                }
                catch (Exception nestedEx)
                {
                    log.Warn(
                        $"Exception in “{pluginName}” plugin's OnCompleted handler for notification “{streamName}”: {nestedEx}");
                }
            }));
        }

        [NotNull]
        public static IObservable<TSource> ForEachSubscription<TSource>(
            [NotNull] this IObservable<TSource> source,
            [NotNull] Action<IDisposable> subscriptionHandler)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (subscriptionHandler == null)
            {
                throw new ArgumentNullException(nameof(subscriptionHandler));
            }

            // The handler runs right after subscribing and receives the same disposable that the
            // subscriber gets back, so either side can end the subscription.
            return Observable.Create<TSource>(observer =>
            {
                var subscription = source.Subscribe(observer);
                subscriptionHandler(subscription);
                return subscription;
            });
        }

        [NotNull]
        public static IObservable<TSource> RemotableForever<TSource>([NotNull] this IObservable<TSource> source)
        {
            // The serializable outer object holds the by-reference inner observable. A copy sent
            // to another domain therefore still subscribes to the source in the original domain.
            return new SerializableObservable<TSource>(new RemotableForeverObservable<TSource>(source));
        }

        [Serializable]
        private sealed class SerializableObservable<T> : IObservable<T>, ISerializable
        {
            /// <summary>
            /// Typed as IObservable so the deserialization constructor can restore whatever
            /// GetObjectData stored under the same key.
            /// </summary>
            private readonly IObservable<T> remotableObservable;

            public SerializableObservable(RemotableForeverObservable<T> remotableObservable)
            {
                this.remotableObservable = remotableObservable;
            }

            /// <summary>
            /// This is the deserialization constructor. It reads back the value saved by
            /// GetObjectData under the field's name, so the key must match in both methods.
            /// </summary>
            public SerializableObservable(SerializationInfo info, StreamingContext context)
            {
                remotableObservable = (IObservable<T>) info.GetValue(
                    nameof(remotableObservable),
                    typeof(IObservable<T>));
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(nameof(remotableObservable), remotableObservable);
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                // The observer is wrapped in a by-reference object, so the source calls back into
                // the subscriber's own domain instead of using a serialized copy of the observer.
                return remotableObservable.Subscribe(new RemotableForeverObserver<T>(observer));
            }
        }

        /// <summary>
        /// Lives in the domain that created it; callers in other domains reach it through a
        /// remoting proxy.
        /// </summary>
        private sealed class RemotableForeverObservable<T> : MarshalByRefObject, IObservable<T>
        {
            private readonly IObservable<T> underlyingObservable;

            public RemotableForeverObservable(IObservable<T> underlyingObservable)
            {
                this.underlyingObservable = underlyingObservable;
            }

            /// <summary>
            /// Returning null gives the object an infinite lease, so its proxy never expires while
            /// idle.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                // The underlying subscription is wrapped so that a remote caller receives a proxy
                // it can dispose, and disposal runs in this domain.
                return new RemotableSubscription(underlyingObservable.Subscribe(observer));
            }

            private sealed class RemotableSubscription : MarshalByRefObject, IDisposable
            {
                private readonly IDisposable underlyingSubscription;

                /// <summary>
                /// An infinite lease here as well, so a long-lived subscription can still be
                /// disposed from the remote side.
                /// </summary>
                public override object InitializeLifetimeService()
                {
                    return null;
                }

                public RemotableSubscription(IDisposable underlyingSubscription)
                {
                    this.underlyingSubscription = underlyingSubscription;
                }

                public void Dispose()
                {
                    underlyingSubscription.Dispose();
                }
            }
        }

        /// <summary>
        /// Forwards each notification unchanged. Because it is by-reference, calls made from the
        /// source's domain run in the observer's own domain.
        /// </summary>
        private sealed class RemotableForeverObserver<T> : MarshalByRefObject, IObserver<T>
        {
            private readonly IObserver<T> underlyingObserver;

            public RemotableForeverObserver(IObserver<T> underlyingObserver)
            {
                this.underlyingObserver = underlyingObserver;
            }

            /// <summary>
            /// An infinite lease keeps the callback proxy valid for as long as the stream lives.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }

            public void OnCompleted()
            {
                underlyingObserver.OnCompleted();
            }

            public void OnError(Exception exception)
            {
                underlyingObserver.OnError(exception);
            }

            public void OnNext(T value)
            {
                underlyingObserver.OnNext(value);
            }
        }
    }
}
