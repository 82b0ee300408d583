using System;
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

        public DependencyContainer(IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer ?? throw new ArgumentNullException(nameof(unityContainer));
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!unityContainer.IsRegistered(type))
            {
                var service = RuntimeProxyContainer.Services?.GetService(type);
                if (service != null)
                    return service;
            }
            return unityContainer.Resolve(type);
        }

        /// <summary>Maps a contract to a class; each resolve makes a new instance.</summary>
        public DependencyContainer RegisterType(Type from, Type to)
        {
            unityContainer.RegisterType(from, to);
            return this;
        }
    }
}
