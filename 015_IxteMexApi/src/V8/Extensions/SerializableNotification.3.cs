extern alias IxteMexApiV8;
using System;
using System.Reactive.Disposables;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V8.Extensions
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class SerializableNotification<T> : INotification<T>
    {
        public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
        {
            if (notification == null) throw new ArgumentNullException("notification");

            this.notification = notification;
        }

#if REPEAT_OF_SerializableNotification_Subscribe // a repeat: SerializableNotification.Subscribe is built in SerializableNotification.ActionAndFunc.cs
        /// <summary>
        /// The handler is wrapped so the remote side can call back into this domain. Disposing the
        /// result ends the subscription and also releases the wrapper.
        /// </summary>
        public IDisposable Subscribe(Action<T> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            var remoteHandler = new RemotableAction<T>(handler);
            IDisposable subscription = notification(remoteHandler);

            // The subscription is listed first, so it is disposed before the remotable handler.
            return new CompositeDisposable(subscription, remoteHandler);
        }
#endif
    }

    internal sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult>
    {
        public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
        {
            if (notification == null) throw new ArgumentNullException("notification");

            this.notification = notification;
        }

#if REPEAT_OF_SerializableNotification_Subscribe // a repeat: SerializableNotification.Subscribe is built in SerializableNotification.ActionAndFunc.cs
        /// <summary>
        /// Same pattern as the single-argument notification, except the handler returns a result to
        /// the caller.
        /// </summary>
        public IDisposable Subscribe(Func<T, TResult> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            var remoteHandler = new RemotableFunc<T, TResult>(handler);
            IDisposable subscription = notification(remoteHandler);

            // Disposing the result drops the subscription first, then the remotable handler.
            return new CompositeDisposable(subscription, remoteHandler);
        }
#endif
    }
}
