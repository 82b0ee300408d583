/*
 * Lets a handler subscribe to a notification by wrapping it in a remotable action or func and
 * passing that wrapper to the stored subscribe function. The returned disposable ends the
 * subscription and disposes the remotable wrapper together.
 */
extern alias IxteMexApiV7;
using System;
using System.Reactive.Disposables;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V7.Extensions
{
	using IxteMexApiV7::IxteMex.Api;
	[Serializable]
	sealed partial class SerializableNotification<T> : INotification<T>
	{
		public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
		{
			if(notification == null)
				throw new ArgumentNullException(nameof(notification));

			this.notification = notification;
		}

		public IDisposable Subscribe(Action<T> handler)
		{
			if(handler == null)
				throw new ArgumentNullException(nameof(handler));

			var remotableHandler = new RemotableAction<T>(handler);
			// The stored function receives the remotable wrapper instead of the raw handler, so
			// the subscription source only holds the wrapper.
			var subscription = notification(remotableHandler);

			return new CompositeDisposable(subscription, remotableHandler);
		}
	}

	[Serializable]
	sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult>
	{
		public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
		{
			if(notification == null)
				throw new ArgumentNullException(nameof(notification));

			this.notification = notification;
		}

		public IDisposable Subscribe(Func<T, TResult> handler)
		{
			if(handler == null)
				throw new ArgumentNullException(nameof(handler));

			var remotableHandler = new RemotableFunc<T, TResult>(handler);
			var subscription = notification(remotableHandler);

			// This follows the same pattern as the single-argument form, so disposing the result
			// disposes both the subscription and the wrapper.
			return new CompositeDisposable(subscription, remotableHandler);
		}
	}
}
