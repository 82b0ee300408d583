/*
 * Lets a plugin subscribe local handlers to a host notification across a remoting boundary. The
 * constructor stores the given subscription function inside a RemotableFunc. Subscribe wraps the
 * handler in a remotable object, passes that wrapper through the stored function, and returns one
 * disposable that ends the subscription. Both generic variants follow the same steps, one for
 * Action handlers and one for Func handlers.
 */
extern alias IxteMexApiV9;
using System;
using System.Reactive.Disposables;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V9.Extensions
{
    [Serializable]
    internal sealed partial class SerializableNotification<T> : IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<T>
    {
        public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
        {
            if (notification == null)
                throw new ArgumentNullException("notification");

            // The lambda casts the incoming interface back to RemotableAction<T>, so only that
            // concrete type can be passed through; any other IRemotableAction<T> implementation
            // throws InvalidCastException.
            this.notification = new RemotableFunc<IRemotableAction<T>, IDisposable>(action => notification((RemotableAction<T>)action));
        }

        public IDisposable Subscribe(Action<T> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");

            var remoteHandler = new RemotableAction<T>(handler);

            var disposable = notification.Invoke(remoteHandler);

            // Disposing the result releases both the subscription returned by the notification and
            // the handler wrapper.
            return new CompositeDisposable(disposable, remoteHandler);
        }
    }

    [Serializable]
    internal sealed partial class SerializableNotification<T, TResult> : IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<T, TResult>
    {
        public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
        {
            if (notification == null)
                throw new ArgumentNullException("notification");

            // Same cast rule as the single-argument variant, applied to RemotableFunc<T, TResult>.
            this.notification = new RemotableFunc<IRemotableFunc<T, TResult>, IDisposable>(func => notification((RemotableFunc<T, TResult>)func));
        }

        public IDisposable Subscribe(Func<T, TResult> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");

            var remoteHandler = new RemotableFunc<T, TResult>(handler);

            var disposable = notification.Invoke(remoteHandler);

            return new CompositeDisposable(disposable, remoteHandler);
        }
    }
}
