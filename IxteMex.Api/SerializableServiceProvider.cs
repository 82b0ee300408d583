using System;
using System.Collections.Generic;

using Brarovo.Framework.Common;

namespace IxteMex.Api
{
    /// <summary>
    /// The service provider a plugin receives: services keyed by the interface they were
    /// registered under (ServiceProviderFactory, ApiServiceProviderFactory).
    /// </summary>
    [Serializable]
    internal sealed class SerializableServiceProvider : IServiceProvider
    {
        private readonly Dictionary<Type, object> sp = new Dictionary<Type, object>();

        public object GetService(Type serviceType)
        {
            return sp.GetOrDefault(serviceType);
        }

        public void AddService<T>(T serviceInstance) where T : class
        {
            AddService(typeof(T), serviceInstance);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            sp.Add(serviceType, serviceInstance);
        }
    }
}
