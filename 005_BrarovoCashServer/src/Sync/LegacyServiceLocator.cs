/*
 * Registers IPC contracts in the dependency-injection collection, keyed by each contract's simple
 * type name, and records those names in RemoteContracts. Prebuilt instances also get a decorated
 * proxy registered, while the other contracts are built by the container. Init must run after the
 * static runtime container is built.
 */
using System.Collections.Generic;
using IpcServiceFramework.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Services.CommonEntities;

namespace Brarovo.CashServer.Sync
{
    internal sealed class LegacyServiceLocator : IServiceLocator
    {
        public List<string> RemoteContracts { get; } = new List<string>();

        internal void RegisterRedirectedService<TContract>(IServiceCollection container,
            TContract serviceInstance,
            bool wrapFaultExceptions)
            where TContract : class, IIpcService
        {
            // The key leaves out the namespace, so two contracts with the same simple name would
            // share a key. RemoteContracts does not reject duplicates.
            string contractName = typeof(TContract).Name;
            RemoteContracts.Add(contractName);
            container.AddKeyedSingleton<IIpcService>(contractName, (_, _) => serviceInstance);
            var proxy = RemoteServiceProxy<TContract>.Decorate(wrapFaultExceptions, serviceInstance);
            container.AddSingleton(proxy);
        }

        internal void RegisterRemoteService<TService, TImplementation>(IServiceCollection services)
            where TService : class, IIpcService
            where TImplementation : class, TService
        {
            string contractName = typeof(TService).Name;
            services.AddSingleton<TService, TImplementation>();
            // The keyed lookup goes through TService, so both routes return the same
            // container-built singleton.
            services.AddKeyedSingleton<IIpcService>(contractName, (provider, _) => provider.GetService<TService>());
            RemoteContracts.Add(contractName);
        }

        public void Init()
        {
            Framework.Common.DependencyInjection.RuntimeProxyContainer.Services
                .GetRequiredService<CommonEntitiesSynchronizationServer>()
                .Init();
        }
    }
}
