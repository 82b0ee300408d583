// Part of the AdvancedRpcLib stand-in: the client of a named channel. One connection, one call at
// a time.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using AdvancedRpcLib.Contracts;
using AdvancedRpcLib.DuplexHybrid.Framework;
using AdvancedRpcLib.Extra.Serialization;
using AdvancedRpcLib.Marshalling;
using AdvancedRpcLib.Utils;
using Newtonsoft.Json;

namespace AdvancedRpcLib.DuplexHybrid
{
    public sealed class RpcClientChannel : IRpcClientChannel
    {
        private static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(100);

        private readonly string name;
        private readonly RpcSerializer serializer;
        private readonly object callLock = new object();
        private TcpClient client;

        public RpcClientChannel(string name, RpcSerializer serializer)
        {
            this.name = name ?? throw new ArgumentNullException(nameof(name));
            this.serializer = serializer;
        }

        public async Task ConnectAsync(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                var port = ChannelDirectory.Find(name);
                if (port != null)
                {
                    var attempt = new TcpClient();
                    try
                    {
                        await attempt.ConnectAsync(IPAddress.Loopback, port.Value).ConfigureAwait(false);
                        client = attempt;
                        return;
                    }
                    catch (SocketException)
                    {
                        attempt.Dispose();
                    }
                }

                if (DateTime.UtcNow >= deadline)
                    throw new RpcFailedException($"No server answers on RPC channel {name}.");
                await Task.Delay(RetryDelay).ConfigureAwait(false);
            }
        }

        public Task<T> GetServerObjectAsync<T>() where T : class
        {
            if (client == null)
                throw new InvalidOperationException("The channel is not connected.");
            return Task.FromResult((T)new RemoteProxy(typeof(T), Send, serializer).GetTransparentProxy());
        }

        public void Dispose()
        {
            client?.Dispose();
        }

        private RpcResult Send(RpcCall call)
        {
            lock (callLock)
            {
                try
                {
                    var stream = client.GetStream();
                    MessageFraming.WriteAsync(stream, JsonConvert.SerializeObject(call)).GetAwaiter().GetResult();
                    var answer = MessageFraming.ReadAsync(stream).GetAwaiter().GetResult()
                        ?? throw new RpcFailedException($"RPC channel {name} was closed by the server.");
                    return JsonConvert.DeserializeObject<RpcResult>(answer);
                }
                catch (Exception e) when (e is System.IO.IOException || e is SocketException || e is ObjectDisposedException)
                {
                    throw new RpcFailedException($"RPC channel {name} failed: {e.Message}", e);
                }
            }
        }
    }
}
