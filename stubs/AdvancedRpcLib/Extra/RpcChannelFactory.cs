// Stand-in for AdvancedRpcLib.Extra.RpcChannelFactory: makes the two ends of named RPC channels.
using System;
using AdvancedRpcLib.DuplexHybrid;
using AdvancedRpcLib.Extra.Serialization;
using AdvancedRpcLib.Server;
using Microsoft.Extensions.Logging;

namespace AdvancedRpcLib.Extra
{
    public static class RpcChannelFactory
    {
        public static IRpcClientChannel CreateClientChannel(string name, Func<Type, bool> shouldForceDefaultConstructor = null) =>
            new RpcClientChannel(name, new RpcSerializer(shouldForceDefaultConstructor));

        public static IRpcServerChannel CreateServerChannel(string name, Func<Type, bool> shouldForceDefaultConstructor = null, ILoggerFactory loggerFactory = null) =>
            new RpcServerChannel(name, new RpcSerializer(shouldForceDefaultConstructor), loggerFactory?.CreateLogger("AdvancedRpcLib." + name));
    }
}
