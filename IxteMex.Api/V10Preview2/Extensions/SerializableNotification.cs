/*
 * Lets plugin code subscribe to a remote notification with an ordinary delegate, in two forms: a
 * handler that takes a value, and a handler that takes a value and returns a result. Subscribe
 * wraps the handler in a remotable wrapper, passes the wrapper to the stored remote function, and
 * returns one disposable that covers both the subscription and the wrapper. Both types save and
 * restore the stored function through ISerializable under the key "notification". The writing side
 * and the reading side must use the same key and type.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using System.Reactive.Disposables;
    using System.Runtime.Serialization;
    using Data.Security;
    using IxteMexApiV10::IxteMex.Api.RemotingHelpers;

    [Serializable]
    internal sealed partial class SerializableNotification<T> : INotification<T>, ISerializable
    {
        /// <summary>
        /// Set once, by one of the two constructors. The function receives a handler wrapper and
        /// returns the disposable that ends that subscription.
        /// </summary>
        private readonly IRemotableFunc<IRemotableAction<T>, IDisposable> notification;

        public SerializableNotification(RemotableFunc<IRemotableAction<T>, IDisposable> notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));

            this.notification = notification;
        }

        /// <summary>
        /// The runtime calls this constructor during deserialization. It reads back the value that
        /// GetObjectData stored, so its key and type must stay in step with GetObjectData.
        /// </summary>
        public SerializableNotification(SerializationInfo info, StreamingContext context)
        {
            notification = (IRemotableFunc<IRemotableAction<T>, IDisposable>)info.GetValue(
                "notification",
                typeof(IRemotableFunc<IRemotableAction<T>, IDisposable>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("notification", notification);
        }

        public IDisposable Subscribe(Action<T> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            // A new wrapper is made on every call, so subscribing the same handler twice creates
            // two independent subscriptions.
            var remotableHandler = new RemotableAction<T>(handler);
            var subscriptionId = notification.Invoke(remotableHandler);
            // Disposing the result disposes the subscription and then the wrapper, because
            // CompositeDisposable disposes its items in the order they were given.
            return new CompositeDisposable(subscriptionId, remotableHandler);
        }
    }

    [Serializable]
    internal sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult>, ISerializable
    {
        private readonly IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification;

        public SerializableNotification(
            RemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));

            this.notification = notification;
        }

        public SerializableNotification(SerializationInfo info, StreamingContext context)
        {
            notification = (IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>)info.GetValue(
                "notification",
                typeof(IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("notification", notification);
        }

        public IDisposable Subscribe(Func<T, TResult> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            // Same steps as the single-type Subscribe, except that the handler's return value
            // travels back through the remotable function wrapper.
            var remotableHandler = new RemotableFunc<T, TResult>(handler);
            var subscriptionId = notification.Invoke(remotableHandler);
            return new CompositeDisposable(subscriptionId, remotableHandler);
        }
    }
}
