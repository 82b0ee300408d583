extern alias IxteMexApiV7;
using System;
using System.Reactive.Disposables;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V7.Extensions
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Serializable so the subscription wrapper itself is copied to the add-on's side; only the
    /// handler is wrapped as a remotable callback back across the boundary.
    /// </summary>
    internal sealed partial class SerializableNotification<T> : INotification<T>
    {
        private readonly Func<RemotableAction<T>, IDisposable> notification;

        public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
        {
            if (notification == null) throw new ArgumentNullException("notification");
            this.notification = notification;
        }

#if REPEAT_OF_SerializableNotification
        // a repeat: the built copy stands in Extensions/SerializableNotification.cs
        public IDisposable Subscribe(Action<T> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            // The handler is wrapped so the event source in another process can call back into it.
            var remotableAction = new RemotableAction<T>(handler);
            var innerDisposable = notification(remotableAction);
            // Disposing the result ends the subscription first and then releases the remotable
            // wrapper, in the order CompositeDisposable holds them.
            return new CompositeDisposable(innerDisposable, remotableAction);
        }
#endif
    }

    internal sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult>
    {
        private readonly Func<RemotableFunc<T, TResult>, IDisposable> notification;

        public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
        {
            if (notification == null) throw new ArgumentNullException("notification");
            this.notification = notification;
        }

        /// <summary>
        /// Same as the action form, but the handler returns a result to the event source.
        /// </summary>
#if REPEAT_OF_SerializableNotification
        // a repeat: the built copy stands in Extensions/SerializableNotification.cs
        public IDisposable Subscribe(Func<T, TResult> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            var remotableAction = new RemotableFunc<T, TResult>(handler);
            var innerDisposable = notification(remotableAction);
            return new CompositeDisposable(innerDisposable, remotableAction);
        }
#endif
    }
}
