extern alias IxteMexApiV9;
using System;
using System.Reactive.Disposables;
using System.Runtime.Serialization;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V9.Extensions
{
	/// <summary>
	/// V9
	/// Сериализуемое уведомление
	/// </summary>
	internal sealed partial class SerializableNotification<T> : IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<T>, ISerializable
	{
		/// <summary>
		/// Only this remotable subscribe function crosses the boundary. The handlers stay in the
		/// process that subscribed and are wrapped as remotable callbacks.
		/// </summary>
		private readonly IRemotableFunc<IRemotableAction<T>, IDisposable> notification;

		public SerializableNotification(RemotableFunc<IRemotableAction<T>, IDisposable> notification)
		{
			if (notification == null)
			{
				throw new ArgumentNullException("notification");
			}

			this.notification = notification;
		}

		/// <summary>
		/// Serialization constructor. It reads the same "notification" key that GetObjectData
		/// writes, so the two names must stay equal.
		/// </summary>
		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			notification =
				(IRemotableFunc<IRemotableAction<T>, IDisposable>)info.GetValue("notification", typeof(IRemotableFunc<IRemotableAction<T>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("notification", notification);
		}

#if REPEAT_OF_SerializableNotification_Subscribe // a repeat: SerializableNotification.Subscribe is built in SerializableNotification.Subscribe.cs
		public IDisposable Subscribe(Action<T> handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}

			// The handler is wrapped in a remotable action so the publishing process can call back
			// into this process.
			RemotableAction<T> action = new RemotableAction<T>(handler);
			IDisposable disposable = notification.Invoke(action);
			// Disposing the result ends the remote subscription and also disposes the local
			// wrapper, so one Dispose releases both sides.
			return new CompositeDisposable(disposable, action);
		}
#endif
	}

	/// <summary>
	/// V9
	/// Сериализуемое уведомление
	/// </summary>
	internal sealed partial class SerializableNotification<T, TResult> : IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<T, TResult>, ISerializable
	{
		private readonly IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification;

		public SerializableNotification(RemotableFunc<IRemotableFunc<T, TResult>, IDisposable> notification)
		{
			if (notification == null)
			{
				throw new ArgumentNullException("notification");
			}

			this.notification = notification;
		}

		public SerializableNotification(SerializationInfo info, StreamingContext context)
		{
			notification =
				(IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>)info.GetValue("notification", typeof(IRemotableFunc<IRemotableFunc<T, TResult>, IDisposable>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("notification", notification);
		}

#if REPEAT_OF_SerializableNotification_Subscribe // a repeat: SerializableNotification.Subscribe is built in SerializableNotification.Subscribe.cs
		public IDisposable Subscribe(Func<T, TResult> handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}

			// This works like the one-argument version, except the handler returns a result to the
			// publisher through the remotable function.
			RemotableFunc<T, TResult> action = new RemotableFunc<T, TResult>(handler);
			IDisposable disposable = notification.Invoke(action);
			return new CompositeDisposable(disposable, action);
		}
#endif
	}
}
