/*
 * Wraps a subscription function so that handlers are passed on as remotable wrappers. Subscribe
 * wraps the caller's delegate in a remotable action or func and hands it to the stored function.
 * It then returns one disposable that ends both that subscription and the wrapper. The action and
 * func forms differ only in handler type.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Extensions
{
	using IxteMexApiV8::IxteMex.Api;
	using System;
    using System.Reactive.Disposables;
    using IxteMexApiV8::IxteMex.Api.RemotingHelpers;

    [Serializable]
    internal sealed partial class SerializableNotification<T> : INotification<T>
    {
        private readonly Func<RemotableAction<T>, IDisposable> notification;

        public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }

            this.notification = notification;
        }

        public IDisposable Subscribe(Action<T> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            // The wrapper is created before subscribing, so the stored function only receives the
            // remotable form, never the caller's delegate.
            var remotableHandler = new RemotableAction<T>(handler);
            var innerDisposable = notification(remotableHandler);
            // CompositeDisposable disposes its items in the order given, so the subscription is
            // ended first and then the wrapper.
            return new CompositeDisposable(innerDisposable, remotableHandler);
        }
    }

    [Serializable]
    internal sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult>
    {
        private readonly Func<RemotableFunc<T, TResult>, IDisposable> notification;

        public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }

            this.notification = notification;
        }

        public IDisposable Subscribe(Func<T, TResult> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            var remotableHandler = new RemotableFunc<T, TResult>(handler);
            var innerDisposable = notification(remotableHandler);
            // Same pairing as the action form: one disposable covers the subscription and the
            // remotable func.
            return new CompositeDisposable(innerDisposable, remotableHandler);
        }
    }
}
