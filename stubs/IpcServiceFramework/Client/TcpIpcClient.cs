// Part of the IpcServiceFramework stand-in: the client of the TCP endpoint that
// IpcServiceFramework.Hosting starts. One connection per call.
using System;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using IpcServiceFramework.Data.Dto;
using IpcServiceFramework.Data.Exceptions;
using Newtonsoft.Json.Linq;

namespace IpcServiceFramework.Client
{
    public sealed class TcpIpcClient : IIpcClient
    {
        private readonly string host;
        private readonly int port;

        public TcpIpcClient(string host, int port)
        {
            this.host = host ?? throw new ArgumentNullException(nameof(host));
            this.port = port;
        }

        public async Task<TResult> InvokeImmediateAsync<TContract, TResult>(IpcRequest request, int timeoutMs)
        {
            var method = IpcContract.FindMethod(typeof(TContract), request.MethodName, request.ParameterTypes.Select(t => t.FullName).ToArray())
                ?? throw new IpcCommunicationException($"{typeof(TContract).Name} has no method {request.MethodName}.");
            var message = new JObject
            {
                ["service"] = request.ServiceName,
                ["method"] = request.MethodName,
                ["parameterTypes"] = new JArray(request.ParameterTypes.Select(t => t.FullName)),
                ["parameters"] = new JArray(request.Parameters.Select(p => p == null ? JValue.CreateNull() : JToken.FromObject(p)))
            };

            using (var timeout = new CancellationTokenSource(timeoutMs))
            using (var client = new TcpClient())
            {
                try
                {
                    await client.ConnectAsync(host, port).ConfigureAwait(false);
                }
                catch (SocketException e)
                {
                    throw new IpcEndpointUnavailableException($"No IPC endpoint at {host}:{port}.", e);
                }

                JObject answer;
                try
                {
                    var stream = client.GetStream();
                    var exchange = Exchange(stream, message, timeout.Token);
                    if (await Task.WhenAny(exchange, Task.Delay(timeoutMs)).ConfigureAwait(false) != exchange)
                        throw new IpcTimeoutException($"{request.ServiceName}.{request.MethodName} did not answer within {timeoutMs} ms.");
                    answer = await exchange.ConfigureAwait(false)
                        ?? throw new IpcCommunicationException("The IPC endpoint closed the connection.");
                }
                catch (Exception e) when (e is System.IO.IOException || e is SocketException)
                {
                    throw new IpcCommunicationException(e.Message, e);
                }

                if (!(bool)answer["ok"])
                    throw Fault(answer);

                var resultType = IpcContract.ResultType(method);
                return resultType == null || answer["result"].Type == JTokenType.Null
                    ? default
                    : (TResult)answer["result"].ToObject(resultType);
            }
        }

        public void Dispose()
        {
        }

        private static async Task<JObject> Exchange(System.IO.Stream stream, JObject message, CancellationToken cancellationToken)
        {
            await IpcWire.WriteAsync(stream, message, cancellationToken).ConfigureAwait(false);
            return await IpcWire.ReadAsync(stream, cancellationToken).ConfigureAwait(false);
        }

        private static Exception Fault(JObject answer)
        {
            var error = (string)answer["error"];
            var detailType = (string)answer["detailType"] is string name ? Type.GetType(name) : null;
            if (detailType == null)
                return new IpcFaultException(error);
            var faultType = typeof(IpcFaultException<>).MakeGenericType(detailType);
            return (Exception)Activator.CreateInstance(faultType, answer["detail"].ToObject(detailType), error);
        }
    }
}
