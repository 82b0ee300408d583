extern alias IxteMexApiV8;
using System;
using System.Reactive.Disposables;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V8.Extensions
{
	using IxteMexApiV8::IxteMex.Api;
	sealed partial class SerializableNotification<T> : INotification<T>, ISerializable
	{
		public SerializableNotification(RemotableFunc<IRemotableAction<T>, IDisposable> notification)
		{
			if (notification == null)
			{
				throw new ArgumentNullException(nameof(notification));
			}

			this.notification = notification.Invoke;
		}

		/// <summary>
		/// The deserialization constructor skips the null check, so the delegate under "notification"
		/// (its target the remote subscribe function) is cast as it was stored.
		/// </summary>
		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			notification =
				(Func<RemotableAction<T>, IDisposable>)
					info.GetValue("notification", typeof(Func<RemotableAction<T>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key must match the one read in the deserialization constructor.
			info.AddValue("notification", notification);
		}

#if REPEAT_OF_SerializableNotification_Subscribe // a repeat: SerializableNotification.Subscribe is built in SerializableNotification.ActionAndFunc.cs
		public IDisposable Subscribe(Action<T> handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException(nameof(handler));
			}

			// The handler is wrapped in a remotable callback so the other process can call it
			// across the boundary.
			var callback = new RemotableAction<T>(handler);

			var notificationSubscription = notification.Invoke(callback);

			// Disposing the result ends the remote subscription first and then the callback
			// wrapper, in that order.
			return new CompositeDisposable(notificationSubscription, callback);
		}
#endif
	}

	sealed partial class
		SerializableNotification<
			T, TResult> :
				INotification<T, TResult>, ISerializable
	{
		public SerializableNotification(
			RemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification)
		{
			if (notification == null)
			{
				throw new ArgumentNullException(nameof(notification));
			}

			this.notification = notification.Invoke;
		}

		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			notification =
				(Func<RemotableFunc<T, TResult>, IDisposable>)
					info.GetValue("notification",
						typeof(Func<RemotableFunc<T, TResult>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("notification", notification);
		}

#if REPEAT_OF_SerializableNotification_Subscribe // a repeat: SerializableNotification.Subscribe is built in SerializableNotification.ActionAndFunc.cs
		public IDisposable Subscribe(Func<T, TResult> handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException(nameof(handler));
			}

			// Same pattern as the single-argument version, but the handler returns a result to the
			// caller.
			var callback = new RemotableFunc<T, TResult>(handler);

			var notificationSubscription = notification.Invoke(callback);

			// Both parts are released together, so no remote subscription can outlive its
			// callback.
			return new CompositeDisposable(notificationSubscription, callback);
		}
#endif
	}
}
