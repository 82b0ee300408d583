/*
 * Gathers a model's resources so they are released together. Subscriptions to entity streams
 * delivered on the UI dispatcher, dependency tracker registrations and object path tracking are
 * each wrapped as IDisposable and pushed onto one StackDisposable. Event handlers recorded by
 * AddToUnsubscribe are removed through Events.RemoveHandler. The self-referencing T parameter lets
 * StartTracking cast the model to the derived type a tracker expects. Dispose skips DisposeCore
 * once the stack reports IsDisposed, and ICancelable.IsDisposed exposes the same flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework
{
	public class DisposableModelBase<T> : ModelBase<T>, ICancelable, IDisposable, IDisposableModel
		where T : DisposableModelBase<T>
	{
		/// <summary>
		///     Indicates if this instance is disposed or not.
		/// </summary>
		protected bool IsDisposed
		{
			get { return disposables.IsDisposed; }
		}

		bool ICancelable.IsDisposed
		{
			get { return IsDisposed; }
		}

		protected void SubscribeOnServerEntityChange<TServerEntity>([NotNull] Action action)
			where TServerEntity : class, IServerEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.AddDisposable(UiServerEntityChanged<TServerEntity>.UiDispatcherObservable.Subscribe(_ => action()));
		}

		protected void SubscribeOnServerEntityChange<TServerEntity>(
			[NotNull] Action<TServerEntity, EntityEventType> action)
			where TServerEntity : class, IServerEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			// Unpacks each change event so the handler receives the entity and its EntityEventType
			// directly.
			this.AddDisposable(
				UiServerEntityChanged<TServerEntity>.UiDispatcherObservable.Subscribe(
					e => action(e.Entity, e.EventType)));
		}

		protected void SubscribeOnBatchServerEntityChange<TServerEntity>([NotNull] Action action)
			where TServerEntity : class, IServerEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.AddDisposable(UiBatchServerEntityChanged.GetUiDispatcherObservable<TServerEntity>().Subscribe(_ => action()));
		}

		protected void SubscribeOnBatchServerEntityChange<T1, T2>([NotNull] Action action)
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.AddDisposable(UiBatchServerEntityChanged.GetUiDispatcherObservable<T1, T2>().Subscribe(_ => action()));
		}

		/// <summary>Starts external dependencies notification.</summary>
		protected void StartTracking<TObj>([NotNull] DependenciesTracker<TObj> tracker)
			where TObj : DisposableModelBase<T>
		{
			if (tracker == null)
			{
				throw new ArgumentNullException("tracker");
			}
			// The cast (TObj)this throws InvalidCastException when the runtime model is not a
			// TObj. The TrackerRegistration constructor performs the registration, so the model is
			// registered as soon as this returns and unregistered when the stack is disposed.
			this.AddDisposable(new TrackerRegistration<TObj>(tracker, (TObj) this));
		}

		/// <summary>Starts external dependencies notification.</summary>
		protected void StartTracking<TObj>([NotNull] IDependenciesTrackerInheritanceWrapper<TObj> tracker)
			where TObj : DisposableModelBase<T>
		{
			if (tracker == null)
			{
				throw new ArgumentNullException("tracker");
			}
			this.AddDisposable(new TrackerRegistration<TObj>(tracker, (TObj) this));
		}

		/// <summary>Starts subscription changes in paths.</summary>
		protected void StartTracking([NotNull] ObjectPath.Path path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			// Passes the model itself as the DependencyObject whose changes the path follows;
			// tracking stops when the registration is disposed.
			this.AddDisposable(new PathRegistration(path, this));
		}

		/// <summary>Starts subscription changes in paths.</summary>
		protected void StartTracking([NotNull] ObjectPath.Path path, DependencyObject obj)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			// Tracks changes on another object rather than the model, but that tracking still ends
			// when this model is disposed.
			this.AddDisposable(new PathRegistration(path, obj));
		}

		/// <summary>
		/// The typed handler is stored as a plain Delegate and removed by key in DisposeCore;
		/// nothing is attached here.
		/// </summary>
		public void AddToUnsubscribe<T1>(object key, EventHandler<T1> handler)
			where T1 : EventArgs
		{
			this.unsubscribeList.Add(new KeyValuePair<object, Delegate>(key, handler));
		}

		#region IDisposable

		/// <summary>
		///     Performs model disposal.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			DisposeCore();
		}

		/// <summary>
		///     Performs the core of the model disposal.<br />
		///     Does not check if model is already disposed.
		/// </summary>
		protected virtual void DisposeCore()
		{
			// Handlers are removed before the stack is disposed. Unlike ControllerBase, no
			// EventBound flag is kept here.
			foreach (KeyValuePair<object, Delegate> item in unsubscribeList)
			{
				Events.RemoveHandler(item.Key, item.Value);
			}
			disposables.Dispose();
		}

		/// <summary>
		///     Adds specified disposable resource to disposables stack.
		/// </summary>
		/// <typeparam name="TResource">The type of the disposable.</typeparam>
		/// <param name="disposable">The disposable.</param>
		/// <returns>Resource.</returns>
		protected TResource AddDisposable<TResource>(TResource disposable)
			where TResource : IDisposable
		{
			disposables.Push(disposable);
			return disposable;
		}

		/// <summary>
		///     Adds specified collection to disposables stack.
		/// </summary>
		/// <param name="disposableItems">Read-only collection with disposables items.</param>
		/// <returns>Specified Read-only collection with disposables items.</returns>
		protected TCollection AddCollectionWithDisposableItems<TCollection>(TCollection disposableItems)
			where TCollection : IReadOnlyCollection<IDisposable>
		{
			// The collection is held by reference, so items added to a mutable collection after
			// this call are disposed as well when the stack is disposed.
			disposables.Push(new DisposableCollection<TCollection>(disposableItems));
			return disposableItems;
		}

		/// <summary>
		/// Registers obj with either a tracker or a tracker wrapper at construction and unregisters
		/// it on the first Dispose. Each constructor fills exactly one of tracker and
		/// trackerWrapper, so Dispose falls back to the wrapper when tracker is null.
		/// </summary>
		private sealed class TrackerRegistration<TObj> : IDisposable
			where TObj : DisposableModelBase<T>
		{
			public TrackerRegistration([NotNull] DependenciesTracker<TObj> tracker, [NotNull] TObj obj)
			{
				if (tracker == null)
				{
					throw new ArgumentNullException("tracker");
				}
				if (obj == null)
				{
					throw new ArgumentNullException("obj");
				}
				this.tracker = tracker;
				this.obj = obj;
				tracker.Register(obj);
			}

			public TrackerRegistration([NotNull] IDependenciesTrackerInheritanceWrapper<TObj> trackerWrapper,
				[NotNull] TObj obj)
			{
				if (trackerWrapper == null)
				{
					throw new ArgumentNullException("trackerWrapper");
				}
				if (obj == null)
				{
					throw new ArgumentNullException("obj");
				}
				this.trackerWrapper = trackerWrapper;
				this.obj = obj;
				trackerWrapper.Register(obj);
			}

			public void Dispose()
			{
				if (isDisposed)
				{
					return;
				}
				// The flag is set before unregistering, so a second Dispose does nothing even if
				// UnRegister threw.
				isDisposed = true;
				var dependenciesTracker = tracker;
				if (dependenciesTracker != null)
				{
					dependenciesTracker.UnRegister(obj);
				}
				else
				{
					trackerWrapper.UnRegister(obj);
				}
			}

			private readonly DependenciesTracker<TObj> tracker;
			private readonly IDependenciesTrackerInheritanceWrapper<TObj> trackerWrapper;
			private readonly TObj obj;
			private bool isDisposed;
		}

		/// <summary>
		/// Starts path change tracking on obj at construction and stops it on the first Dispose
		/// only.
		/// </summary>
		private sealed class PathRegistration : IDisposable
		{
			public PathRegistration(ObjectPath.Path path, DependencyObject obj)
			{
				this.path = path;
				this.obj = obj;
				path.StartTrackingChanges(obj);
			}

			public void Dispose()
			{
				if (isDisposed)
				{
					return;
				}
				isDisposed = true;
				path.StopTrackingChanges(obj);
			}

			private readonly ObjectPath.Path path;
			private readonly DependencyObject obj;
			private bool isDisposed;
		}

		/// <summary>
		/// Disposes the wrapped collection's items by calling Dispose on each one.
		/// </summary>
		private sealed class DisposableCollection<TCollection> : IDisposable
			where TCollection : IReadOnlyCollection<IDisposable>
		{
			public DisposableCollection(TCollection disposableItems)
			{
				this.disposableItems = disposableItems;
			}

			public void Dispose()
			{
				disposableItems.ForEach(item => item.Dispose());
			}

			private readonly TCollection disposableItems;
		}

		private readonly StackDisposable disposables = new StackDisposable();
		private readonly List<KeyValuePair<object, Delegate>> unsubscribeList = new List<KeyValuePair<object, Delegate>>();

		#endregion
	}
}
