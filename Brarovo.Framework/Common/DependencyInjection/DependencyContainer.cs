using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using Unity;

namespace Brarovo.Framework.Common.DependencyInjection
{
    /// <summary>
    /// One view of the two containers: what the factory container (<see cref="UnityHelper"/>) has
    /// registered comes from it, anything else from the host's services when the host is built, and
    /// a class nobody registered is made by Unity.
    /// </summary>
    public sealed class DependencyContainer
    {
        private readonly IUnityContainer unityContainer;

        /// <summary>
        /// What the host's services gave, by type: once the host disposes them, its singletons (the models
        /// among them) still resolve what they used while they are disposed.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> fromHost = new ConcurrentDictionary<Type, object>();

        public DependencyContainer(IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer ?? throw new ArgumentNullException(nameof(unityContainer));
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!unityContainer.IsRegistered(type))
            {
                // A host service registered as null (the SqlCe-to-SQLite migrator) resolves to null.
                var services = RuntimeProxyContainer.Services;
                object service;
                try
                {
                    service = services?.GetService(type);
                }
                catch (ObjectDisposedException) when (fromHost.TryGetValue(type, out service))
                {
                    return service;
                }
                if (service != null)
                    fromHost[type] = service;
                if (service != null || (services?.GetService(typeof(IServiceProviderIsService)) as IServiceProviderIsService)?.IsService(type) == true)
                    return service;
            }
            return unityContainer.Resolve(type);
        }

        /// <summary>
        /// The service registered under a name: the factory container's named registration, else the
        /// host's keyed one (what AddKeyedSingleton registers).
        /// </summary>
        public T Resolve<T>(string name)
        {
            if (!unityContainer.IsRegistered(typeof(T), name) && RuntimeProxyContainer.Services is IKeyedServiceProvider keyed)
            {
                var service = keyed.GetKeyedService(typeof(T), name);
                if (service != null)
                    return (T)service;
            }
            return (T)unityContainer.Resolve(typeof(T), name);
        }

        /// <summary>Maps a contract to a class; each resolve makes a new instance.</summary>
        public DependencyContainer RegisterType(Type from, Type to)
        {
            unityContainer.RegisterType(from, to);
            return this;
        }
    }
}
