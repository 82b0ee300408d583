/*
 * Makes a subscription source that can be serialized and subscribed to across a remoting boundary.
 * Its only state is a remotable function that takes a callback and returns a disposable. Subscribe
 * wraps the caller's handler in a remotable callback and passes it to that function. It returns
 * one disposable that releases both the subscription and the wrapper. Serialization writes only
 * that function, under the key "notification", and the serialization constructor reads it back
 * under the same key and type. The second class repeats the pattern for handlers that return a
 * value.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Reactive.Disposables;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class SerializableNotification<T> : INotification<T>, ISerializable
	{
		/// <summary>
		/// The only state and the only thing serialized, so deserialization fails if its key or
		/// type changes in one place but not the other.
		/// </summary>
		private readonly IRemotableFunc<IRemotableAction<T>, IDisposable> notification;

		public SerializableNotification(RemotableFunc<IRemotableAction<T>, IDisposable> notification)
		{
			if (notification == null)
				throw new ArgumentNullException(nameof(notification));

			this.notification = notification;
		}

#pragma warning disable IDE0060 // Remove unused parameter
		public SerializableNotification(SerializationInfo info, StreamingContext context)
#pragma warning restore IDE0060 // Remove unused parameter
		{
			// This constructor skips the null check, so a stream that stored a null function gives
			// an instance whose Subscribe fails on invoke.
			notification = (IRemotableFunc<IRemotableAction<T>, IDisposable>)info.GetValue("notification", typeof(IRemotableFunc<IRemotableAction<T>, IDisposable>));
		}

#pragma warning disable IDE0060 // Remove unused parameter
		public void GetObjectData(SerializationInfo info, StreamingContext context)
#pragma warning restore IDE0060 // Remove unused parameter
		{
			info.AddValue("notification", notification);
		}

		public IDisposable Subscribe(Action<T> handler)
		{
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			// The wrapper lets the far side call back into this handler, and it must outlive the
			// subscription, so it is kept and disposed with it.
			var action = new RemotableAction<T>(handler);
			var disposable = notification.Invoke(action);
			// Disposing the result disposes both the subscription returned by the function and the
			// wrapper around the handler.
			return new CompositeDisposable(disposable, action);
		}
	}

	[Serializable]
	internal sealed class SerializableNotification<T, TResult> : INotification<T, TResult>, ISerializable
	{
		private readonly IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification;

		public SerializableNotification(RemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification)
		{
			if (notification == null)
				throw new ArgumentNullException(nameof(notification));

			this.notification = notification;
		}

#pragma warning disable IDE0060 // Remove unused parameter
		public SerializableNotification(SerializationInfo info, StreamingContext context)
#pragma warning restore IDE0060 // Remove unused parameter
		{
			notification = (IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>)info.GetValue("notification", typeof(IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>));
		}

#pragma warning disable IDE0060 // Remove unused parameter
		public void GetObjectData(SerializationInfo info, StreamingContext context)
#pragma warning restore IDE0060 // Remove unused parameter
		{
			info.AddValue("notification", notification);
		}

		public IDisposable Subscribe(Func<T, TResult> handler)
		{
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			// Same flow as the single-type class, except the wrapped handler returns a TResult to
			// the caller on the other side.
			var action = new RemotableFunc<T, TResult>(handler);
			var disposable = notification.Invoke(action);
			return new CompositeDisposable(disposable, action);
		}
	}
}
