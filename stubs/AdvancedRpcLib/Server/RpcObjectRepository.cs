// Part of the AdvancedRpcLib stand-in: the objects a server exposes, by interface.
using System;
using System.Collections.Concurrent;

namespace AdvancedRpcLib.Server
{
    public sealed class RpcObjectRepository : IRpcObjectRepository
    {
        private readonly ConcurrentDictionary<string, object> objects = new ConcurrentDictionary<string, object>();

        public void RegisterSingleton(object instance)
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            foreach (var type in instance.GetType().GetInterfaces())
                objects[type.FullName] = instance;
        }

        /// <summary>The object exposed through the interface of this full name; null when none is.</summary>
        public object Find(string interfaceName) => objects.TryGetValue(interfaceName, out var instance) ? instance : null;
    }
}
