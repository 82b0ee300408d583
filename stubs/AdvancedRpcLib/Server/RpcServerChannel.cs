// Part of the AdvancedRpcLib stand-in: the server of a named channel. It listens on a loopback
// port published under the channel's name and calls the registered objects for its clients.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using AdvancedRpcLib.Contracts;
using AdvancedRpcLib.DuplexHybrid.Framework;
using AdvancedRpcLib.Extra.Serialization;
using AdvancedRpcLib.Marshalling;
using AdvancedRpcLib.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace AdvancedRpcLib.Server
{
    public sealed class RpcServerChannel : IRpcServerChannel
    {
        private readonly string name;
        private readonly RpcSerializer serializer;
        private readonly ILogger logger;
        private readonly RpcObjectRepository repository = new RpcObjectRepository();
        private TcpListener listener;
        private volatile bool disposed;

        public RpcServerChannel(string name, RpcSerializer serializer, ILogger logger)
        {
            this.name = name ?? throw new ArgumentNullException(nameof(name));
            this.serializer = serializer;
            this.logger = logger;
        }

        public IRpcObjectRepository ObjectRepository => repository;

        public async Task ListenAsync()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            ChannelDirectory.Publish(name, port);
            logger?.LogDebug("RPC channel {0} listens on port {1}", name, port);
            try
            {
                while (!disposed)
                {
                    var client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                    _ = Task.Run(() => Serve(client));
                }
            }
            catch (Exception) when (disposed)
            {
                // Disposing stops the listener.
            }
            finally
            {
                ChannelDirectory.Withdraw(name, port);
            }
        }

        public void Dispose()
        {
            disposed = true;
            listener?.Stop();
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    string message;
                    while ((message = await MessageFraming.ReadAsync(stream).ConfigureAwait(false)) != null)
                    {
                        var result = Dispatch(JsonConvert.DeserializeObject<RpcCall>(message));
                        await MessageFraming.WriteAsync(stream, JsonConvert.SerializeObject(result)).ConfigureAwait(false);
                    }
                }
                catch (Exception e) when (!(e is OutOfMemoryException))
                {
                    logger?.LogWarning(e, "RPC channel {0}: a client connection failed", name);
                }
            }
        }

        private RpcResult Dispatch(RpcCall call)
        {
            try
            {
                var instance = repository.Find(call.ObjectType) ?? throw new RpcFailedException($"No object for {call.ObjectType} is registered.");
                var contract = instance.GetType().GetInterfaces().First(type => type.FullName == call.ObjectType);
                var method = new[] { contract }.Concat(contract.GetInterfaces()).SelectMany(type => type.GetMethods())
                    .FirstOrDefault(m => m.Name == call.Method && m.GetParameters().Select(p => p.ParameterType.FullName).SequenceEqual(call.ParameterTypes))
                    ?? throw new RpcFailedException($"{call.ObjectType} has no method {call.Method}.");

                var parameters = method.GetParameters();
                var arguments = call.Arguments.Select((token, i) => serializer.FromToken(token, parameters[i].ParameterType)).ToArray();
                object value;
                try
                {
                    value = method.Invoke(instance, arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }

                if (value is Task task)
                {
                    task.GetAwaiter().GetResult();
                    value = RemoteProxy.ResultType(method) == null ? null : task.GetType().GetProperty("Result").GetValue(task);
                }

                return new RpcResult { Ok = true, Value = serializer.ToToken(value) };
            }
            catch (Exception e)
            {
                return new RpcResult { Ok = false, Error = e.GetType().Name + ": " + e.Message };
            }
        }
    }
}
