using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// .NET remoting between processes of one machine over IPC channels (named pipes; under Mono,
    /// Unix sockets named after the port in the temp folder). An object published for a contract T
    /// listens on the port named after T (or after T and an index, see <see cref="GetChannelName"/>)
    /// under the URI T's name.
    /// </summary>
    public static class RemotingHelper
    {
        private const string PipeFolder = @"\\.\pipe\";
        private const string IndexSeparator = "_";

        private static readonly Dictionary<Type, KeyValuePair<IChannel, MarshalByRefObject>> Published =
            new Dictionary<Type, KeyValuePair<IChannel, MarshalByRefObject>>();

        /// <summary>The port name of the object of contract <paramref name="objectName"/> numbered <paramref name="index"/>.</summary>
        public static string GetChannelName(string objectName, int index) => objectName + IndexSeparator + index;

        /// <summary>
        /// Publishes <paramref name="instance"/> as the one object of contract <typeparamref name="T"/>
        /// for other processes, on a server channel of its own named after the contract (or
        /// <paramref name="channelName"/>, see <see cref="GetChannelName"/>).
        /// </summary>
        public static void RegisterSingletonObjectForUsingThroughIpc<T>(MarshalByRefObject instance, string channelName = null)
        {
            var name = typeof(T).Name;
            IDictionary properties = new Hashtable { ["name"] = channelName ?? name, ["portName"] = channelName ?? name };
            // Full deserialization lets clients pass their own remote objects (callbacks) in.
            var channel = new IpcServerChannel(properties, new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(channel, false);
            RemotingServices.Marshal(instance, name, typeof(T));
            lock (Published)
                Published[typeof(T)] = new KeyValuePair<IChannel, MarshalByRefObject>(channel, instance);
        }

        /// <summary>Withdraws the object published for the contract and closes its channel.</summary>
        public static void UnregisterSingletonObject(Type contract)
        {
            KeyValuePair<IChannel, MarshalByRefObject> published;
            lock (Published)
            {
                if (!Published.TryGetValue(contract, out published))
                    return;
                Published.Remove(contract);
            }
            RemotingServices.Disconnect(published.Value);
            ChannelServices.UnregisterChannel(published.Key);
        }

        /// <summary>
        /// Registers a client channel, named after <typeparamref name="T"/>, through which this process
        /// calls objects that other processes publish; the caller unregisters it when done.
        /// </summary>
        public static IChannel RegisterSingletonObjectLight<T>()
        {
            IDictionary properties = new Hashtable { ["name"] = typeof(T).FullName };
            var channel = new IpcClientChannel(properties, new BinaryClientFormatterSinkProvider());
            ChannelServices.RegisterChannel(channel, false);
            return channel;
        }

        /// <summary>A proxy to the object of contract <typeparamref name="T"/> listening on the port <paramref name="channelName"/>.</summary>
        public static T GetObjectFromChannel<T>(string channelName) =>
            (T)Activator.GetObject(typeof(T), "ipc://" + channelName + "/" + typeof(T).Name);

        /// <summary>
        /// The indexes of the objects of contract <typeparamref name="T"/> that processes of this
        /// machine publish now (the pipes named by <see cref="GetChannelName"/>; under Mono, the
        /// sockets its IPC channel makes in the temp folder, which outlive a killed process).
        /// </summary>
        public static IEnumerable<int> GetAllRegisteredObjectsIdentifiers<T>()
        {
            var prefix = typeof(T).Name + IndexSeparator;
            return Directory.GetFiles(Environment.OSVersion.Platform == PlatformID.Win32NT ? PipeFolder : Path.GetTempPath())
                .Select(Path.GetFileName)
                .Where(name => name.StartsWith(prefix, StringComparison.Ordinal))
                .Select(name => int.TryParse(name.Substring(prefix.Length), out var index) ? index : -1)
                .Where(index => index >= 0)
                .ToList();
        }
    }
}
