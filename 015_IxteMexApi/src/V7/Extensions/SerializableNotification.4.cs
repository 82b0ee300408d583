/*
 * Lets a caller subscribe a local handler to a notification source given as a function. Each
 * Subscribe wraps the handler in a RemotableAction or RemotableFunc and passes that wrapper to the
 * stored function. It returns one disposable covering both the subscription the function returned
 * and the wrapper. The two classes differ only in whether the handler returns a result.
 */
extern alias IxteMexApiV7;
using System;
using System.Reactive.Disposables;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V7.Extensions
{
	using IxteMexApiV7::IxteMex.Api;
	[Serializable]
	internal sealed class SerializableNotification<T> : INotification<T>
	{
		[NotNull]
		private readonly Func<RemotableAction<T>, IDisposable> notification;

		/// <summary>
		/// The function is checked once here, so Subscribe can call it without a null check.
		/// </summary>
		public SerializableNotification([NotNull] Func<RemotableAction<T>, IDisposable> notification)
		{
			if(null == notification) throw new ArgumentNullException("notification");

			this.notification = notification;
		}

		public IDisposable Subscribe(Action<T> handler)
		{
			if(null == handler) throw new ArgumentNullException("handler");
			var remotableHandler = new RemotableAction<T>(handler);
			IDisposable remoteNotificationSubscription = notification(remotableHandler);
			// CompositeDisposable disposes its items in the order given, so disposing the result
			// ends the subscription before the wrapper is disposed.
			return new CompositeDisposable(remoteNotificationSubscription, remotableHandler);
		}
	}

	[Serializable]
	internal sealed class SerializableNotification<T, TResult> : INotification<T, TResult>
	{
		[NotNull]
		private readonly Func<RemotableFunc<T, TResult>, IDisposable> notification;

		public SerializableNotification([NotNull] Func<RemotableFunc<T, TResult>, IDisposable> notification)
		{
			if(null == notification) throw new ArgumentNullException("notification");

			this.notification = notification;
		}

		public IDisposable Subscribe(Func<T, TResult> handler)
		{
			if(null == handler) throw new ArgumentNullException("handler");
			var remotableHandler = new RemotableFunc<T, TResult>(handler);
			IDisposable remoteNotificationSubscription = notification(remotableHandler);
			return new CompositeDisposable(remoteNotificationSubscription, remotableHandler);
		}
	}
}
