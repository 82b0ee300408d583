/*
 * Tracks kitchen orders that came from remote servers and keeps ServerConnection objects keyed by
 * Guid. Construction indexes the locally stored remote orders by remote id, starts a repeating
 * one-minute timer, subscribes to main-cash settings changes and server entity revision changes,
 * and queues a first server update on the thread pool. The timer, the subscriptions and that
 * queued task can each call back on different threads. Dispose tears down the connections, the
 * timer and both subscriptions, and does so only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Timer = System.Timers.Timer;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal sealed partial class KitchenService
	{
		private sealed partial class MainCashKitchenService : IKitchenServiceInstance
		{
			private sealed partial class OrdersSynchronizationClient : IDisposable
			{
				#region Dependencies

				private readonly IEntitiesManager entitiesManager;
				private readonly IFrontEntitiesManager frontEntitiesManager;
				private readonly IServerEntitiesManager serverEntitiesManager;
				private readonly IConfigService configService;
				private readonly IMainCashService mainCashService;
				private readonly INetworkingService networkingService;
				private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
				private readonly ISerializationService serializationService;
				private readonly IMainThreadDispatcher mainThreadDispatcher;
				private readonly IServiceCaller serviceCaller;
				private readonly ILog log;
				private readonly CancellationToken cancellationToken;

				#endregion

				#region Internal state

				private readonly Dictionary<Guid, ServerConnection> serverConnections = new Dictionary<Guid, ServerConnection>();
				/// <summary>
				/// Built once in the constructor from IKitchenOrder entities whose IsRemote is set;
				/// ToDictionary throws ArgumentException if two of them share a RemoteId, so
				/// construction fails on duplicates.
				/// </summary>
				private readonly Dictionary<Guid, IKitchenOrder> kitchenOrdersByRemoteId;
				private readonly Timer syncTimer;

				/// <summary>
				/// Set under syncObj in Dispose so a second Dispose call returns early instead of
				/// disposing everything again.
				/// </summary>
				private bool disposed;

				#endregion

				#region Internal synchronization

				private readonly object syncObj = new object();

				#endregion

				#region Subscribers

				/// <summary>
				/// Holds the timer and both subscriptions, so a single Dispose stops the timer and
				/// unsubscribes from both streams.
				/// </summary>
				private readonly CompositeDisposable resources = new CompositeDisposable();

				#endregion

				public OrdersSynchronizationClient(
					IEntitiesManager entitiesManager,
					IFrontEntitiesManager frontEntitiesManager,
					IServerEntitiesManager serverEntitiesManager,
					IConfigService configService,
					IMainCashService mainCashService,
					INetworkingService networkingService,
					IRmsEntitiesExchangeService rmsEntitiesExchangeService,
					ISerializationService serializationService,
					IMainThreadDispatcher mainThreadDispatcher,
					IServiceCaller serviceCaller,
					IHostApplicationLifetime hostApplicationLifetime,
					ILog log)
				{
					this.entitiesManager = entitiesManager;
					this.frontEntitiesManager = frontEntitiesManager;
					this.serverEntitiesManager = serverEntitiesManager;
					this.configService = configService;
					this.mainCashService = mainCashService;
					this.networkingService = networkingService;
					this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
					this.serializationService = serializationService;
					this.mainThreadDispatcher = mainThreadDispatcher;
					this.serviceCaller = serviceCaller;
					this.log = log ?? throw new ArgumentNullException(nameof(log));
					// Only ApplicationStopping is kept from the lifetime; it is passed to Task.Run
					// below.
					cancellationToken = hostApplicationLifetime.ApplicationStopping;

					kitchenOrdersByRemoteId = frontEntitiesManager.GetAll<IKitchenOrder>()
						.Where(kitchenOrder => kitchenOrder.IsRemote)
						.ToDictionary(kitchenOrder => kitchenOrder.RemoteId);

					// System.Timers.Timer raises Elapsed on a thread-pool thread and, with
					// AutoReset left at its default of true, keeps firing every 60000 ms until
					// disposed.
					syncTimer = new Timer();
					syncTimer.Elapsed += RepeatConnectionAttempt;
					syncTimer.Interval = 60000d; // раз в минуту
					syncTimer.Enabled = true;
					resources.Add(syncTimer);

					resources.Add(
						mainCashService
							.MainCashAffectingSettingsChanged
							.Subscribe(_ => UpdateRemoteKitchenServers()));

					// The token only stops the task from starting if shutdown has already begun.
					// The queued update can run at the same time as one triggered by a settings
					// change.
					Task.Run(UpdateRemoteKitchenServers, cancellationToken);

					resources.Add(
						this.serverEntitiesManager
							.EntitiesUpdateRevisionChanged
							.Subscribe(UpdateRmsServerRevisionMismatches));

					log.DebugFormat("Initialized synchronization client with {0} remote orders", kitchenOrdersByRemoteId.Count);
				}

				public void Dispose()
				{
					lock (syncObj)
					{
						if (disposed)
						{
							return;
						}
						disposed = true;

						// Each connection is disposed before the map is cleared, so no
						// ServerConnection is dropped while still open.
						serverConnections.Values.DisposeItems();
						serverConnections.Clear();

						resources.Dispose();

						log.Debug("Client disposed");
					}
				}
			}
		}
	}
}
