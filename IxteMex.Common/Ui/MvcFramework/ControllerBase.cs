/*
 * Ties subscription lifetimes to the controller. The SubscribeOn… helpers subscribe to entity
 * change streams delivered on the UI dispatcher and push each subscription onto a StackDisposable.
 * AddToUnsubscribe records key/handler pairs, which are passed to Events.RemoveHandler on
 * disposal. Dispose runs DisposeCore only while the stack does not report IsDisposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework
{
	public abstract class ControllerBase : IDisposable
	{
		/// <summary>
		/// Set true in the constructor and false only as the last step of DisposeCore.
		/// </summary>
		internal bool EventBound { [DebuggerStepThrough] get; [DebuggerStepThrough] private set; }

		protected bool Disposed
		{
			get { return this.disposables.IsDisposed; }
		}

		[DebuggerStepThrough]
		protected ControllerBase()
		{
			this.EventBound = true;
		}

		/// <summary>
		/// Only records the pair and does not attach the handler. At disposal the same key and
		/// delegate are handed to Events.RemoveHandler.
		/// </summary>
		protected internal void AddToUnsubscribe(object key, Delegate handler)
		{
			this.unsubscribeList.Add(new KeyValuePair<object, Delegate>(key, handler));
		}

		[DebuggerStepThrough]
		public void Dispose()
		{
			if (this.Disposed)
			{
				return;
			}
			this.DisposeCore();
		}

		/// <summary>
		/// This method does not check Disposed itself; Dispose guards it. Handlers are removed
		/// before the disposables stack is disposed, and EventBound is cleared last.
		/// </summary>
		[DebuggerStepThrough]
		protected virtual void DisposeCore()
		{
			foreach (KeyValuePair<object, Delegate> keyValuePair in this.unsubscribeList)
			{
				Events.RemoveHandler(keyValuePair.Key, keyValuePair.Value);
			}
			this.disposables.Dispose();
			this.EventBound = false;
		}

		protected void SubscribeOnFrontEntityChange<T>([NotNull] Action action) where T : class, IFrontEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			// The event argument is discarded, so action cannot tell which entity changed; the
			// subscription ends when the disposables stack is disposed.
			this.AddDisposable<IDisposable>(UiFrontEntityChanged<T>.UiDispatcherObservable.Subscribe(delegate(EntityChangedEventArgs<T> _)
			{
				action();
			}));
		}

		protected void SubscribeOnServerEntityChange<T>([NotNull] Action action) where T : class, IServerEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.AddDisposable<IDisposable>(UiServerEntityChanged<T>.UiDispatcherObservable.Subscribe(delegate(EntityChangedEventArgs<T> _)
			{
				action();
			}));
		}

		protected void SubscribeOnBatchServerEntityChange<T>([NotNull] Action action) where T : class, IServerEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.AddDisposable<IDisposable>(UiBatchServerEntityChanged.GetUiDispatcherObservable<T>().Subscribe(delegate(Unit _)
			{
				action();
			}));
		}

		protected void SubscribeOnBatchServerEntityChange<T1, T2>([NotNull] Action action) where T1 : class, IServerEntity where T2 : class, IServerEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.AddDisposable<IDisposable>(UiBatchServerEntityChanged.GetUiDispatcherObservable<T1, T2>().Subscribe(delegate(Unit _)
			{
				action();
			}));
		}

		protected T AddDisposable<T>(T disposable) where T : IDisposable
		{
			this.disposables.Push(disposable);
			return disposable;
		}

		private readonly List<KeyValuePair<object, Delegate>> unsubscribeList = new List<KeyValuePair<object, Delegate>>();

		private readonly StackDisposable disposables = new StackDisposable();
	}
}
