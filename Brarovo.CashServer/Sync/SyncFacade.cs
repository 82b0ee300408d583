/*
 * Singleton wrapper around a ServiceHoster. Init creates the host, StartServiceLegacy passes a
 * contract name and service instance to it, and Dispose disposes it. Before Init, both
 * StartServiceLegacy and Dispose do nothing because of their null-conditional calls.
 */
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Transport.FileReceiverService;
using Brarovo.CashServer.Services.Transport.FileSenderService;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using System;

namespace Brarovo.CashServer.Sync
{
    /// <summary>
    /// Обертка над хостом сервисов синхронизации.
    /// </summary>
    internal sealed class SyncFacade : IInitable, IDisposable
    {
        private ServiceHoster host;

        /// <summary>
        /// Resolved from the DI container when the singleton is created, independently of Init.
        /// </summary>
        public IServiceLocator ServiceLocator { get; } = DiHelper.Container.Resolve<IServiceLocator>();
        public static SyncFacade Instance { get; } = new SyncFacade();

        private SyncFacade()
        {
        }

        public void Init()
        {
            host = new ServiceHoster();
        }

        public void Dispose()
        {
            this.host?.Dispose();
        }

        /// <summary>
        /// If Init has not run, the service is silently not started.
        /// </summary>
        public void StartServiceLegacy(string contractName, object serviceInstance)
        {
            host?.StartService(contractName, serviceInstance);
        }
    }
}
