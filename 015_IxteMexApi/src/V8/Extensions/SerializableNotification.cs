/*
 * Adapts a subscription function into INotification objects that can be handed across a remoting
 * boundary. Each Subscribe call wraps the caller's handler in a remotable wrapper, passes that
 * wrapper to the stored function, and bundles the returned subscription with the wrapper. The two
 * classes follow the same steps and differ only in whether the handler returns a value.
 */
extern alias IxteMexApiV8;
using System;
using System.Reactive.Disposables;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V8.Extensions {
	using IxteMexApiV8::IxteMex.Api;
	[Serializable]
	internal sealed partial class SerializableNotification<T> : INotification<T> {
		public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification) {
			if (notification == null)
				throw new ArgumentNullException("notification");

			this.notification = notification;
		}

		public IDisposable Subscribe(Action<T> handler) {
			if (handler == null)
				throw new ArgumentNullException("handler");

			var remotableAction = new RemotableAction<T>(handler);
		    var result = notification(remotableAction);
			// Disposing the returned object releases both the subscription and the wrapper, so the
			// caller needs to keep only one handle.
			return new CompositeDisposable(result, remotableAction);
		}
	}

	[Serializable]
	internal sealed partial class SerializableNotification<T, TResult> : INotification<T, TResult> {
		public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification) {
			if (notification == null)
				throw new ArgumentNullException("notification");

			this.notification = notification;
		}

		public IDisposable Subscribe(Func<T, TResult> handler) {
			if (handler == null)
				throw new ArgumentNullException("handler");

			var remotableFunc = new RemotableFunc<T, TResult>(handler);
		    var result = notification(remotableFunc);
			return new CompositeDisposable(result, remotableFunc);
		}
	}
}
