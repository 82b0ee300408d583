/*
 * Two serializable wrappers carry a remote subscription function to the client side and turn a
 * local handler into a subscription through it. Serialization stores only that remote reference,
 * under a key taken from the field name, and the deserialization constructor reads it back under
 * the same key. Subscribe wraps the handler in a remotable object, passes it to the remote
 * function, and returns one disposable that releases both the remote subscription and the wrapper.
 * The two classes differ only in whether the handler returns a value.
 */
using System;
using System.Reactive.Disposables;
using System.Runtime.Serialization;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V10.Extensions
{
	[Serializable]
	internal sealed class SerializableNotification<T> : INotification<T>, ISerializable
	{
		/// <summary>
		/// The only state of the wrapper; it is what GetObjectData writes and what the
		/// deserialization constructor restores.
		/// </summary>
		private readonly IRemotableFunc<IRemotableAction<T>, IDisposable> notification;

		/// <summary>
		/// Обёртка удалённой ссылки для доставки на сторону клиента.
		/// </summary>
		public SerializableNotification([NotNull] RemotableFunc<IRemotableAction<T>, IDisposable> notification)
		{
			if (notification == null)
				throw new ArgumentNullException(nameof(notification));
			this.notification = notification;
		}

		/// <summary>
		/// Для десериализации на стороне клиента.
		/// </summary>
		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			notification = (IRemotableFunc<IRemotableAction<T>, IDisposable>) info.GetValue(
				nameof(notification), typeof(IRemotableFunc<IRemotableAction<T>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key comes from nameof, so renaming the field changes the stored key for writer
			// and reader alike, and both ends must use the same definition of this class.
			info.AddValue(nameof(notification), notification);
		}

		public IDisposable Subscribe(Action<T> handler)
		{
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			var remotableAction = new RemotableAction<T>(handler);
			var subscriptionIdentifier = notification.Invoke(remotableAction);
			// CompositeDisposable disposes its items in the order given: the subscription returned
			// by the remote side first, then the wrapper around the handler.
			return new CompositeDisposable(subscriptionIdentifier, remotableAction);
		}
	}

	[Serializable]
	internal sealed class SerializableNotification<T, TResult> : INotification<T, TResult>, ISerializable
	{
		private readonly IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification;

		/// <summary>
		/// Обёртка удалённой ссылки для доставки на сторону клиента.
		/// </summary>
		public SerializableNotification(
			[NotNull] RemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification)
		{
			if (notification == null)
				throw new ArgumentNullException(nameof(notification));
			this.notification = notification;
		}

		/// <summary>
		/// Для десериализации на стороне клиента.
		/// </summary>
		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			notification = (IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>) info.GetValue(
				nameof(notification), typeof(IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(nameof(notification), notification);
		}

		public IDisposable Subscribe(Func<T, TResult> handler)
		{
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			var remotableFunc = new RemotableFunc<T, TResult>(handler);
			var subscriptionIdentifier = notification.Invoke(remotableFunc);
			return new CompositeDisposable(subscriptionIdentifier, remotableFunc);
		}
	}
}
