/*
 * Adapts a subscription function into INotification subscriptions: Subscribe wraps the handler in
 * a remotable wrapper, passes it to the stored function, and returns one disposable covering both
 * the returned token and the wrapper. The two classes follow the same path, one for handlers with
 * no result and one for handlers returning TResult.
 */
extern alias IxteMexApiV7;
using System;
using System.Reactive.Disposables;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V7.Extensions
{
    using IxteMexApiV7::IxteMex.Api;
    [Serializable]
    internal sealed partial class SerializableNotification<T> : INotification<T>
    {
        public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
        {
            // Rejecting null here lets Subscribe call the stored function without checking it.
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            this.notification = notification;
        }

        public IDisposable Subscribe(Action<T> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            var action = new RemotableAction<T>(handler);
            var tock = notification(action);
            // Disposing the result disposes the token first and then the wrapper, so the
            // subscription ends before the handler wrapper is released.
            return new CompositeDisposable(tock, action);
        }
    }

    [Serializable]
    internal sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult>
    {
        public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            this.notification = notification;
        }

        public IDisposable Subscribe(Func<T, TResult> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            var func = new RemotableFunc<T, TResult>(handler);
            var token = notification(func);
            // Same pairing as the action case: one Dispose call releases both the token and the
            // wrapper.
            return new CompositeDisposable(token, func);
        }
    }
}
