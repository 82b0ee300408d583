using System;
using System.Reactive.Linq;
using System.Threading;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync;
using Brarovo.Framework.Common;
using log4net;
using Microsoft.Extensions.Hosting;

namespace Brarovo.CashServer.Services.Delivery
{
    /// <summary>
    /// The delivery terminal of the group: a delivery plug-in registers it on the main cash, which
    /// publishes it; the other terminals follow the main cash by long polling.
    /// </summary>
    internal sealed class DeliveryTerminalsService : RemoteServiceBase, IDeliveryTerminalsService, IRemoteDeliveryTerminalsService
    {
        private readonly ReaderWriterLockSlim serviceAccessLock = new ReaderWriterLockSlim();
        private readonly StackDisposable resources = new StackDisposable();
        private readonly object syncObj = new object();

        private readonly IMainCashService mainCashService;
        private readonly IEntitiesManager entitiesManager;
        private readonly IConfigService configService;
        private readonly INetworkingService networkingService;
        private readonly IServiceCaller serviceCaller;
        private readonly ILocalDevicesService localDevicesService;
        private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
        private readonly IHostApplicationLifetime hostApplicationLifetime;

        private StateSynchronizationServer<DeliveryTerminalInfo, Guid> server;
        private Guid? deliveryTerminalId;
        private bool inited;

        public DeliveryTerminalsService(
            IMainCashService mainCashService,
            IEntitiesManager entitiesManager,
            IConfigService configService,
            INetworkingService networkingService,
            IServiceCaller serviceCaller,
            ILocalDevicesService localDevicesService,
            IRmsEntitiesExchangeService rmsEntitiesExchangeService,
            IHostApplicationLifetime hostApplicationLifetime,
            IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.mainCashService = mainCashService;
            this.entitiesManager = entitiesManager;
            this.configService = configService;
            this.networkingService = networkingService;
            this.serviceCaller = serviceCaller;
            this.localDevicesService = localDevicesService;
            this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
            this.hostApplicationLifetime = hostApplicationLifetime;
        }

        public Guid? DeliveryTerminalId
        {
            get
            {
                lock (syncObj)
                    return deliveryTerminalId;
            }
        }

        /// <summary>
        /// The main cash decides once, at Init, whether it serves the id or follows the main cash.
        /// </summary>
        public void Init()
        {
            using (serviceAccessLock.GetWriteLock())
            {
                if (resources.IsDisposed)
                    throw new ObjectDisposedException(nameof(DeliveryTerminalsService));
                if (inited)
                    throw new InvalidOperationException("Service has already been initialized.");
                inited = true;

                if (mainCashService.IsMainCash)
                {
                    server = new StateSynchronizationServer<DeliveryTerminalInfo, Guid>(
                        CreateInfo(Guid.Empty), Guid.Empty, new ServerBehaviour(), Log, entitiesManager.ServerEntities,
                        configService, hostApplicationLifetime.ApplicationStopping);
                    resources.Push(server);
                }
                else
                {
                    resources.Push(new StateSynchronizationClient<IRemoteDeliveryTerminalsService, DeliveryTerminalInfo, Guid>(
                        Observable.Return(mainCashService.MainCashAgent.AsSequence()), new ClientBehaviour(this), Log,
                        networkingService, serviceCaller, localDevicesService, rmsEntitiesExchangeService,
                        entitiesManager.ServerEntities, hostApplicationLifetime));
                }

                Log.DebugFormat("Initialized as {0}", mainCashService.IsMainCash ? "main cash" : "terminal");
            }
        }

        /// <summary>
        /// On the main cash each registration gets a new revision and reaches the terminals.
        /// </summary>
        public void SetDeliveryTerminalId(Guid id)
        {
            using (serviceAccessLock.GetReadLock())
            {
                lock (syncObj)
                {
                    deliveryTerminalId = id;
                    if (server != null)
                    {
                        var revision = Guid.NewGuid();
                        server.OnNext(CreateInfo(revision), revision);
                    }
                }
            }

            Log.InfoFormat("Delivery terminal {0} registered", id);
        }

        public DeliveryTerminalInfo GetDeliveryTerminalInfo(Guid clientRevision, RequestProperties requestProperties)
        {
            IAsyncResult asyncResult;
            using (serviceAccessLock.GetReadLock())
            {
                if (resources.IsDisposed)
                    throw FaultException(new ServiceUnavailable(), "Service has already been disposed.");
                if (server == null)
                    throw FaultException(new ServiceUnavailable(), inited ? "Destination is not main cash." : "Service is not ready yet. Try again later...");

                asyncResult = server.GetCurrentState(clientRevision, requestProperties);
            }

            return WaitForCompletion<DeliveryTerminalInfo>(asyncResult);
        }

        public void Dispose()
        {
            if (resources.IsDisposed)
                return;

            using (serviceAccessLock.GetWriteLock())
            {
                resources.Dispose();
                server = null;
                Log.Debug("Disposed");
            }
        }

        private DeliveryTerminalInfo CreateInfo(Guid revision)
        {
            return new DeliveryTerminalInfo { DeliveryTerminalId = deliveryTerminalId, Revision = revision };
        }

        private void OnMainCashInfoChanged(DeliveryTerminalInfo info)
        {
            lock (syncObj)
                deliveryTerminalId = info.DeliveryTerminalId;
        }

        private sealed class ClientBehaviour : StateSynchronizationClient<IRemoteDeliveryTerminalsService, DeliveryTerminalInfo, Guid>.IClientBehaviour
        {
            private readonly DeliveryTerminalsService parentService;

            public ClientBehaviour(DeliveryTerminalsService parentService)
            {
                this.parentService = parentService;
            }

            public DeliveryTerminalInfo Method(IRemoteDeliveryTerminalsService service, RequestProperties requestProperties, Guid clientRevision)
            {
                return service.GetDeliveryTerminalInfo(clientRevision, requestProperties);
            }

            public Guid HandleStateChange(IAgent server, DeliveryTerminalInfo state, ILog log)
            {
                log.DebugFormat("Delivery terminal {0} from {1} ({2})", state.DeliveryTerminalId, server.Name, server.Id);
                parentService.OnMainCashInfoChanged(state);
                return state.Revision;
            }

            /// <summary>
            /// The main cash starts at the empty revision too, so the first request waits for its
            /// first registration.
            /// </summary>
            public Guid GetInitialRevision() => Guid.Empty;
        }

        private sealed class ServerBehaviour : StateSynchronizationServer<DeliveryTerminalInfo, Guid>.IServerBehaviour
        {
            /// <summary>
            /// A client behind the current revision is answered at once; an up-to-date one waits.
            /// </summary>
            public bool CanResponseImmediately(Guid clientRevision, Guid currentRevision) => clientRevision != currentRevision;
        }
    }
}
