/*
 * Adapts a subscribe function that takes remotable callbacks into the INotification interfaces,
 * which take plain delegates. Subscribe wraps the caller's handler in a RemotableAction or
 * RemotableFunc and hands that wrapper to the stored function. It returns one disposable covering
 * both the resulting subscription and the wrapper. Both classes are marked serializable, and the
 * stored delegate is their only field.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V8Preview1.Extensions
{
    [Serializable]
    internal sealed class SerializableNotification<T> : INotification<T>
    {
        /// <summary>
        /// Takes the remotable callback and returns the subscription it creates.
        /// </summary>
        private readonly Func<RemotableAction<T>, IDisposable> notification;

        #region Constructor

        public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));

            this.notification = notification;
        }

        #endregion


        #region INotification<T> members

        public IDisposable Subscribe(Action<T> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            var remotableChangeCallback = new RemotableAction<T>(handler);
            var originalSubscription = notification(remotableChangeCallback);
            // Disposing the returned CompositeDisposable disposes both the subscription and the
            // callback wrapper, so the caller needs to dispose only one object.
            return new CompositeDisposable(originalSubscription, remotableChangeCallback);
        }

        #endregion
    }

    [Serializable]
    internal sealed class SerializableNotification<T, TResult> : INotification<T, TResult>
    {
        private readonly Func<RemotableFunc<T, TResult>, IDisposable> notification;

        #region Constructor

        public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));

            this.notification = notification;
        }

        #endregion


        #region INotification<T, TResult> members

        public IDisposable Subscribe(Func<T, TResult> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            var remotableChangeCallback = new RemotableFunc<T, TResult>(handler);
            var originalSubscription = notification(remotableChangeCallback);
            // Same composition as the single-type variant: one disposable ends both the
            // subscription and the remotable wrapper.
            return new CompositeDisposable(originalSubscription, remotableChangeCallback);
        }

        #endregion
    }
}
