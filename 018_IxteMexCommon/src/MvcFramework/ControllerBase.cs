using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Base for controllers. Every subscription made through its helpers or AddDisposable is
    /// released in DisposeCore, so a controller must be disposed to stop receiving events.
    /// </summary>
    public abstract class ControllerBase: IDisposable
    {
		internal bool EventBound { get; private set; }
		private readonly List<KeyValuePair<object, Delegate>> unsubscribeList = new List<KeyValuePair<object, Delegate>>();
		private readonly StackDisposable disposables = new StackDisposable();

		protected bool Disposed
		{
			get { return disposables.IsDisposed; }
		}

		protected ControllerBase()
		{
			EventBound = true;
		}

		/// <summary>
		/// Records a handler that DisposeCore later removes through Events.RemoveHandler with the
		/// same key. Duplicates are kept, and each one is removed once.
		/// </summary>
		protected internal void AddToUnsubscribe(object key, Delegate handler)
		{
			unsubscribeList.Add(new KeyValuePair<object, Delegate>(key, handler));
		}

		public void Dispose()
		{
			// Disposed is read from the disposable stack, so a second Dispose does nothing once
			// DisposeCore has disposed that stack.
			if (Disposed)
				return;

			DisposeCore();
		}

		/// <summary>
		/// Overrides should call the base method, or the recorded handlers and pushed disposables
		/// stay alive. Handlers are removed before the stack is disposed, and EventBound only
		/// becomes false after both.
		/// </summary>
		protected virtual void DisposeCore()
		{
			foreach (var evento in unsubscribeList)
			{
				Events.RemoveHandler(evento.Key, evento.Value);
			}

			disposables.Dispose();

			EventBound = false;
		}

		/// <summary>
		/// Подписаться на изменение сущностей (IFrontEntity).
		/// Контроллер автоматически отписывается при Dispose.
		/// </summary>
		/// <typeparam name="T">Тип сущности</typeparam>
		/// <param name="action">Делегат, вызываемый при изменении сущности типа T</param>
		protected void SubscribeOnFrontEntityChange<T>(Action action)
			where T : class, IFrontEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// The shared UI-thread stream is used, so the action runs on the dispatcher. The
			// discarded argument means the action cannot tell which entity changed.
			AddDisposable(FrontEntityChanged<T>.UiDispatcherObservable.Subscribe(_ => action()));
		}

		/// <summary>
		/// Подписаться на изменение сущностей (IServerEntity).
		/// Контроллер автоматически отписывается при Dispose.
		/// </summary>
		/// <typeparam name="T">Тип сущности</typeparam>
		/// <param name="action">Делегат, вызываемый при изменении сущности типа T</param>
		protected void SubscribeOnServerEntityChange<T>(Action action)
			where T : class, IServerEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			AddDisposable(ServerEntityChanged<T>.UiDispatcherObservable.Subscribe(_ => action()));
		}

		/// <summary>
		/// Подписаться на изменение сущностей (IServerEntity). Метод выполняется только один раз после обновления всех сущностей.
		/// Контроллер автоматически отписывается при Dispose.
		/// </summary>
		/// <typeparam name="T">Тип сущности</typeparam>
		/// <param name="action">Делегат, вызываемый при изменении сущности типа T</param>
		protected void SubscribeOnBatchServerEntityChange<T>(Action action)
			where T : class, IServerEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// The action runs once per server update that changed T, after the update finishes,
			// not once per changed entity.
			AddDisposable(BatchServerEntityChanged.GetUiDispatcherObservable<T>().Subscribe(_ => action()));
		}

		/// <summary>
		/// Подписаться на изменение сущностей (IServerEntity). Метод выполняется только один раз после обновления всех сущностей.
		/// Контроллер автоматически отписывается при Dispose.
		/// </summary>
		/// <typeparam name="T1">Тип сущности</typeparam>
		/// <typeparam name="T2">Тип сущности</typeparam>
		/// <param name="action">Делегат, вызываемый при изменении сущности типа T1 и T2</param>
		protected void SubscribeOnBatchServerEntityChange<T1, T2>(Action action)
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			AddDisposable(BatchServerEntityChanged.GetUiDispatcherObservable<T1, T2>().Subscribe(_ => action()));
		}

		/// <summary>
		/// Resources are pushed onto a stack, and the stack's Dispose releases them. The argument
		/// is returned so a call can be written inline.
		/// </summary>
		protected T AddDisposable<T>(T disposable) where T : IDisposable
		{
			disposables.Push(disposable);
			return disposable;
		}
    }
}
