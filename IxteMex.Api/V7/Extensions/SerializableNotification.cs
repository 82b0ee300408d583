/*
 * Adapts a remotable subscribe function into a serializable notification. One variant takes action
 * handlers and the other takes function handlers. Only the subscribe delegate is serialized, and
 * it is read back under the same key. Subscribe wraps the caller's handler in a remotable object
 * and passes it to the stored subscribe delegate. It returns one disposable that ends both the
 * subscription and the wrapper.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Extensions
{
	using IxteMexApiV7::IxteMex.Api;
    using System;
    using System.Runtime.Serialization;
    using IxteMexApiV7::IxteMex.Api.RemotingHelpers;

	#region INotification<T>
	[Serializable]
	internal sealed partial class SerializableNotification<T> : INotification<T>, ISerializable
	{
		public SerializableNotification(RemotableFunc<IRemotableAction<T>, IDisposable> notification)
		{
			if (notification == null)
				throw new ArgumentNullException("notification");
			// The Invoke method group becomes the stored delegate, with the remotable function as
			// its target. Serializing the delegate therefore carries a reference to that function.
			this.notification = notification.Invoke;
		}

		// Implement ISerializable
		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			// Read back as the delegate GetObjectData stored; its target, the remote subscribe
			// function, arrives as a proxy after crossing a domain instead of the concrete class.
			notification = (Func<RemotableAction<T>, IDisposable>)info.GetValue("notification", typeof(Func<RemotableAction<T>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key must match the one read by the deserializing constructor.
			info.AddValue("notification", notification);
		}

		public IDisposable Subscribe(Action<T> handler)
		{
			if (handler == null)
				throw new ArgumentNullException("handler");
			// Wrapping the handler lets the remote side call back across the domain boundary.
			RemotableAction<T> remotableHandler = new RemotableAction<T>(handler);
			IDisposable subscription = notification.Invoke(remotableHandler);
			// CompositeDisposable disposes the subscription first and then the wrapper, so
			// unsubscribing also releases the callback object.
			return new System.Reactive.Disposables.CompositeDisposable(subscription, remotableHandler);
		}
	}
	#endregion

	#region INotification<T, TResult>
	[Serializable]
	internal sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult>, ISerializable
	{
		public SerializableNotification(RemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification)
		{
			if (notification == null)
				throw new ArgumentNullException("notification");
			// Same method-group capture as the single-argument variant.
			this.notification = notification.Invoke;
		}

		// Implement ISerializable
		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			// Same delegate read as the single-argument version, so a deserialized proxy
			// can be assigned.
			notification = (Func<RemotableFunc<T, TResult>, IDisposable>)info.GetValue("notification", typeof(Func<RemotableFunc<T, TResult>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("notification", notification);
		}

		public IDisposable Subscribe(Func<T, TResult> handler)
		{
			if (handler == null)
				throw new ArgumentNullException("handler");
			// The function wrapper returns the handler's result to the remote caller.
			RemotableFunc<T, TResult> remotableHandler = new RemotableFunc<T, TResult>(handler);
			IDisposable subscription = notification.Invoke(remotableHandler);
			return new System.Reactive.Disposables.CompositeDisposable(subscription, remotableHandler);
		}
	}
	#endregion
}
