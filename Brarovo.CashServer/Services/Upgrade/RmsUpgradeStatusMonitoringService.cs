/*
 * Tracks the server's effective upgrade status and keeps an UpgradeDispatcher alive while that
 * status is not Idle. The effective status joins the stored ServerUpgradeState status with whether
 * local cafe sessions exist, turning a conflicting operation with open sessions into
 * WaitingForSessionStop. Init subscribes once to distinct changes on the default scheduler.
 * Dispose ends the subscription and the dispatcher, and any later notification is ignored.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Brarovo.CashServer.Data.Upgrade;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Upgrade
{
	/// <summary>
	/// Сервис мониторинга состояния обновления сервера.
	/// Включает и выключает группу логических модулей,
	/// реализующих функциональность каждого из состояний: обработчик касс и обновление.
	/// </summary>
	internal sealed class RmsUpgradeStatusMonitoringService : ServiceBase, IUpgradeService
	{
		#region Private fields
		private readonly IEntitiesManager entitiesManager;
		private readonly object syncObj;

		private bool disposed;
		private IDisposable resources;
		private UpgradeDispatcher dispatcher;
		#endregion

		#region Constructors

		public RmsUpgradeStatusMonitoringService(IEntitiesManager entitiesManager, IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			this.entitiesManager = entitiesManager;
			syncObj = new object();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Инициализация сервиса.
		/// </summary>
		public new void Init()
		{
			// Throws after disposal or on a second call, so only one subscription ever feeds
			// OnUpgradeStatusChanged.
			lock (this.syncObj)
			{
				if (this.disposed)
				{
					throw new ObjectDisposedException(nameof(RmsUpgradeStatusMonitoringService));
				}
				if (this.resources != null)
				{
					throw new InvalidOperationException("The service has already been initialized.");
				}
				this.resources = this.GetEffectiveUpgradeStatusChanges()
					.ObserveOn(Scheduler.Default)
					.Subscribe(this.OnUpgradeStatusChanged);
			}
		}

		public new void Dispose()
		{
			lock (this.syncObj)
			{
				if (this.disposed)
				{
					return;
				}
				this.resources?.Dispose();
				this.dispatcher?.Dispose();
				this.disposed = true;
			}
		}

		/// <summary>
		/// Текущий статус обновления.
		/// </summary>
		public ServerUpgradeStatus ServerStatus { get; private set; }
		#endregion

		#region Private methods

		private IObservable<ServerUpgradeStatus> GetEffectiveUpgradeStatusChanges()
		{
			// Defer reads the stored state at subscription time, with a missing state read as
			// Idle, and later values come from entity change events.
			var dbStatusUpdateSignal =
				Observable
				.Defer(() => Observable.Return(
					this.entitiesManager.ServerEntities.TryGetSingleton<ServerUpgradeState>()?.Status
					?? ServerUpgradeStatus.Idle))
				.Concat(
					from e in this.entitiesManager.ServerEntities.GetObserverableFor<ServerUpgradeState>()
					select e.Entity.Status);

			// Only created or updated sessions on local registers trigger a recount, and each
			// recount queries all local sessions.
			IObservable<bool> hasConflictingCafeSessions =
				Observable
				.Defer(() => Observable.Return(this.HasLocalCafeSessions()))
				.Concat(
					from e in this.entitiesManager.FrontEntities.GetObserverableFor<ICafeSession>()
					where e.EventType.In(EntityEventType.Created, EntityEventType.Updated) && e.Entity.CashRegister.IsLocal()
					select this.HasLocalCafeSessions());

			// ConflictingOperationInProgress with a local session yields WaitingForSessionStop;
			// once no local sessions remain, it yields ConflictingOperationInProgress again.
			var statusChanges =
				dbStatusUpdateSignal.CombineLatest(
					hasConflictingCafeSessions,
					(status, hasCafeSessions) =>
						status == ServerUpgradeStatus.ConflictingOperationInProgress && hasCafeSessions
							? ServerUpgradeStatus.WaitingForSessionStop
							: status);

			return statusChanges.DistinctUntilChanged();
		}

		/// <summary>
		/// A dispatcher exists exactly when the previous status is not Idle, and a mismatch throws.
		/// On leaving Idle, the dispatcher is created before it gets the transition; on returning
		/// to Idle, it gets the transition and is then disposed.
		/// </summary>
		private void OnUpgradeStatusChanged(ServerUpgradeStatus newStatus)
		{
			lock (this.syncObj)
			{
				if (this.disposed)
				{
					return;
				}

				var oldStatus = this.ServerStatus;
				if (oldStatus == newStatus) return;
				Log.Debug($"Status changing from {oldStatus} to {newStatus}");
				this.ServerStatus = newStatus;
				var statusOn = oldStatus == ServerUpgradeStatus.Idle;
				if ((oldStatus == ServerUpgradeStatus.Idle) ^ (this.dispatcher == null))
				{
					throw new InvalidOperationException("Dispatcher and status field values are disagree.");
				}
				if (statusOn)
				{
					this.dispatcher = new UpgradeDispatcher();
				}
				this.dispatcher.OnServerStatusChanged(oldStatus, newStatus);
				if (newStatus == ServerUpgradeStatus.Idle)
				{
					this.dispatcher.Dispose();
					this.dispatcher = null;
				}
			}
		}

		private bool HasLocalCafeSessions()
		{
			return
				this.entitiesManager.FrontEntities
				.GetAll<ICafeSession>(cs => cs.CashRegister.IsLocal())
				.Any();
		}
		#endregion
	}
}
