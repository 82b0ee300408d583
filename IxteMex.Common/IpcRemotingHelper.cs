using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using Brarovo.Framework.Common;

namespace IxteMex.Common
{
    /// <summary>The remoting service over the framework's IPC channels and their pipe names (<see cref="RemotingHelper"/>).</summary>
    public sealed class IpcRemotingHelper : IRemotingHelper
    {
        public IChannel CreateAndRegisterIpcChannel(string portName, bool ensureSecurity)
        {
            IDictionary properties = new Hashtable { ["name"] = portName, ["portName"] = portName };
            // Full deserialization lets clients pass their own remote objects (callbacks) in.
            var channel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(),
                new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            // Mono's IPC channel (a Unix socket) is not securable: security is asked on Windows only.
            ChannelServices.RegisterChannel(channel, ensureSecurity && Environment.OSVersion.Platform == PlatformID.Win32NT);
            return channel;
        }

        public IEnumerable<T> GetAllRegisteredObjects<T>() =>
            RemotingHelper.GetAllRegisteredObjectsIdentifiers<T>()
                .Select(index => RemotingHelper.GetObjectFromChannel<T>(RemotingHelper.GetChannelName(typeof(T).Name, index)))
                .ToList();
    }
}
