using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.DependencyTracking;

namespace IxteMex.Common.MVCFramework
{
	/// <summary>
	/// Базовый класс для создания моделей.
	/// </summary>
	public class DisposableModelBase<T> : ModelBase<T>, ICancelable
		where T : DisposableModelBase<T>
	{
		/// <summary>
		/// Owns every subscription and registration this model adds. IsDisposed comes from this
		/// stack.
		/// </summary>
		private readonly StackDisposable disposables = new StackDisposable();

		protected bool IsDisposed
		{
			get { return disposables.IsDisposed; }
		}

		bool ICancelable.IsDisposed
		{
			get { return IsDisposed; }
		}

		/// <summary>
		/// Подписаться на изменения внутреннего объекта типа <typeparamref name="TServerEntity"/>.
		/// Действие <see cref="action"/> должно быть определено в derived классе.
		/// </summary>
		/// <typeparam name="TServerEntity">Тип внутреннего объекта.</typeparam>
		/// <param name="action">Действие, вызываемое при обновлении содержимого.</param>
		/// <exception cref="ArgumentNullException">action</exception>
		protected void SubscribeOnServerEntityChange<TServerEntity>(Action action) where TServerEntity : class, IServerEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			AddDisposable(ServerEntityChanged<TServerEntity>.UiDispatcherObservable.Subscribe(_ => action()));
		}

		/// <summary>
		/// Подписаться на изменения внутреннего объекта типа <typeparamref name="TServerEntity"/>.
		/// Действие <see cref="action"/> должно быть определено в derived классе.
		/// </summary>
		/// <typeparam name="TServerEntity">Тип внутреннего объекта.</typeparam>
		/// <param name="action">Действие, вызываемое при обновлении содержимого.</param>
		/// <exception cref="ArgumentNullException">action</exception>
		protected void SubscribeOnServerEntityChange<TServerEntity>(Action<TServerEntity, EntityEventType> action) where TServerEntity : class, IServerEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// This overload passes the entity and event type along, for handlers that react to
			// each change separately.
			AddDisposable(
				ServerEntityChanged<TServerEntity>.UiDispatcherObservable.Subscribe(
					e => action(e.Entity, e.EventType)));
		}

		/// <summary>
		/// Подписаться на изменения внутреннего объекта типа <see cref="TServerEntity"/>. Метод выполняется только один раз после обновления всех сущностей.
		/// </summary>
		/// <typeparam name="TServerEntity">Тип внутреннего объекта.</typeparam>
		/// <param name="action">Действие, вызываемое при обновлении содержимого.</param>
		protected void SubscribeOnBatchServerEntityChange<TServerEntity>(Action action)
			where TServerEntity : class, IServerEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			AddDisposable(BatchServerEntityChanged.GetUiDispatcherObservable<TServerEntity>().Subscribe(_ => action()));
		}

		/// <summary>
		/// Подписаться на изменения внутреннего объекта типа <see cref="T1" /> или <see cref="T2" />. Метод выполняется только один раз после обновления всех сущностей.
		/// </summary>
		/// <typeparam name="T1">Тип внутреннего объекта.</typeparam>
		/// <typeparam name="T2">Тип внутреннего объекта.</typeparam>
		/// <param name="action">Действие, вызываемое при обновлении содержимого.</param>
		protected void SubscribeOnBatchServerEntityChange<T1, T2>(Action action)
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
		{
			if (action == null)
				throw new ArgumentNullException("action");

			AddDisposable(BatchServerEntityChanged.GetUiDispatcherObservable<T1, T2>().Subscribe(_ => action()));
		}

		/// <summary>
		/// Lets a whole collection be pushed as one disposable. The items are disposed in the
		/// collection's own order when the model is disposed, and an empty collection does nothing.
		/// </summary>
		private sealed class DisposableCollection<TCollection> : IDisposable
			where TCollection : IReadOnlyCollection<IDisposable>
		{
			private readonly TCollection disposableItems;

			public DisposableCollection(TCollection disposableItems)
			{
				this.disposableItems = disposableItems;
			}

			public void Dispose()
			{
				disposableItems.ForEach(item => item.Dispose());
			}
		}

		/// <summary>
		/// Registers the model with a tracker when it is constructed and unregisters it on Dispose.
		/// Exactly one of tracker and trackerWrapper is set, and Dispose uses whichever one is not
		/// null.
		/// </summary>
		private sealed class TrackerRegistration<TObj> : IDisposable
			where TObj : DisposableModelBase<T>
		{
			private readonly DependenciesTracker<TObj> tracker;
			private readonly IDependenciesTrackerInheritanceWrapper<TObj> trackerWrapper;
			private readonly TObj obj;
			private bool isDisposed;

			public TrackerRegistration(DependenciesTracker<TObj> tracker, TObj obj)
			{
				if (tracker == null)
					throw new ArgumentNullException("tracker");
				if (obj == null)
					throw new ArgumentNullException("obj");

				this.tracker = tracker;
				this.obj = obj;

				tracker.Register(obj);
			}

			public TrackerRegistration(IDependenciesTrackerInheritanceWrapper<TObj> trackerWrapper, TObj obj)
			{
				if (trackerWrapper == null)
					throw new ArgumentNullException("trackerWrapper");
				if (obj == null)
					throw new ArgumentNullException("obj");

				this.trackerWrapper = trackerWrapper;
				this.obj = obj;

				trackerWrapper.Register(obj);
			}

			public void Dispose()
			{
				// This guard keeps UnRegister from running twice if Dispose is called again.
				if (isDisposed)
					return;
				isDisposed = true;

				if (tracker != null)
					tracker.UnRegister(obj);
				else
					trackerWrapper.UnRegister(obj);
			}
		}

		/// <summary>
		/// Starts path change tracking on an object when it is constructed and stops it on the
		/// first Dispose. Later calls do nothing.
		/// </summary>
		private sealed class PathRegistration : IDisposable
		{
			private readonly ObjectPath.Path path;
			private readonly DependencyObject obj;
			private bool isDisposed;

			public PathRegistration(ObjectPath.Path path, DependencyObject obj)
			{
				this.path = path;
				this.obj = obj;

				path.StartTrackingChanges(obj);
			}

			public void Dispose()
			{
				if (isDisposed)
					return;
				isDisposed = true;

				path.StopTrackingChanges(obj);
			}
		}

		protected void StartTracking<TObj>(DependenciesTracker<TObj> tracker) where TObj : DisposableModelBase<T>
		{
			if (tracker == null)
				throw new ArgumentNullException("tracker");

			// The double cast compiles for any TObj. At runtime it throws InvalidCastException
			// unless this model really is a TObj.
			AddDisposable(new TrackerRegistration<TObj>(tracker, (TObj)(object)this));
		}

		protected void StartTracking<TObj>(IDependenciesTrackerInheritanceWrapper<TObj> tracker) where TObj : DisposableModelBase<T>
		{
			if (tracker == null)
				throw new ArgumentNullException("tracker");

			AddDisposable(new TrackerRegistration<TObj>(tracker, (TObj)(object)this));
		}

		protected void StartTracking(ObjectPath.Path path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// A model is passed as the DependencyObject here, so this overload relies on
			// ModelBase<T> deriving from DependencyObject.
			AddDisposable(new PathRegistration(path, this));
		}

		protected void StartTracking(ObjectPath.Path path, DependencyObject obj)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// obj is not checked for null here. It is handed straight to
			// path.StartTrackingChanges.
			AddDisposable(new PathRegistration(path, obj));
		}

		/// <summary>
		/// Освобождить ресурсы, созданные моделью.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed)
				return;
			DisposeCore();
		}

		/// <summary>
		/// Освобождает ресурсы, добавленные моделью.
		/// </summary>
		protected virtual void DisposeCore()
		{
			// Overrides that free their own resources should still call this, or every
			// subscription and registration added through AddDisposable stays alive.
			disposables.Dispose();
		}

		/// <summary>
		/// Добавить неуправляемый ресурс для освобождения при вызове <see cref="DisposableModelBase{T}.Dispose()"/> или <see cref="DisposableModelBase{T}.DisposeCore()"/>.
		/// </summary>
		/// <typeparam name="TResource">Тип ресурса.</typeparam>
		/// <param name="disposable">Ресурс.</param>
		/// <returns>Неуправляемый ресурс.</returns>
		protected TResource AddDisposable<TResource>(TResource disposable) where TResource : IDisposable
		{
			disposables.Push(disposable);
			return disposable;
		}

		/// <summary>
		/// Добавить неуправляемую коллекцию ресурсов для освобождения при вызове <see cref="DisposableModelBase{T}.Dispose()"/> или <see cref="DisposableModelBase{T}.DisposeCore()"/>.
		/// </summary>
		/// <typeparam name="TCollection">Тип коллекции ресурсов.</typeparam>
		/// <param name="disposableItems">Неуправляемые ресурсы.</param>
		/// <returns>Коллекция неуправляемых ресурсов.</returns>
		protected TCollection AddCollectionWithDisposableItems<TCollection>(TCollection disposableItems) where TCollection : IReadOnlyCollection<IDisposable>
		{
			// The wrapper takes a reference to the collection, not a copy. Items added to it after
			// this call are still disposed.
			disposables.Push(new DisposableCollection<TCollection>(disposableItems));
			return disposableItems;
		}
	}
}
