// Part of the IpcServiceFramework stand-in: the TCP endpoint a host starts with
// InitInternalEndpoint. It calls the host's IIpcService registered under the request's contract
// name and answers with the result or the fault.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using IpcServiceFramework.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json.Linq;

namespace IpcServiceFramework.Hosting
{
    public sealed class IpcEndpoint : BackgroundService
    {
        private readonly IServiceProvider services;
        private readonly IPEndPoint endPoint;

        public IpcEndpoint(IServiceProvider services, IPAddress address, int port, string name)
        {
            this.services = services;
            endPoint = new IPEndPoint(address, port);
            Name = name;
        }

        public string Name { get; }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var listener = new TcpListener(endPoint);
            listener.Start();
            using (stoppingToken.Register(listener.Stop))
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    TcpClient client;
                    try
                    {
                        client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                    }
                    catch (Exception) when (stoppingToken.IsCancellationRequested)
                    {
                        break;
                    }

                    _ = Task.Run(() => Serve(client, stoppingToken));
                }
            }
        }

        private async Task Serve(TcpClient client, CancellationToken stoppingToken)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    JObject request;
                    while ((request = await IpcWire.ReadAsync(stream, stoppingToken).ConfigureAwait(false)) != null)
                        await IpcWire.WriteAsync(stream, await Dispatch(request).ConfigureAwait(false), stoppingToken).ConfigureAwait(false);
                }
                catch (Exception) when (stoppingToken.IsCancellationRequested || !client.Connected)
                {
                    // The host is stopping or the caller went away.
                }
            }
        }

        private async Task<JObject> Dispatch(JObject request)
        {
            try
            {
                var serviceName = (string)request["service"];
                var service = Resolve(serviceName) ?? throw new InvalidOperationException($"No IPC service {serviceName} is hosted.");
                var contract = service.GetType().GetInterfaces().FirstOrDefault(i => i.Name == serviceName) ?? service.GetType();
                var method = IpcContract.FindMethod(contract, (string)request["method"], request["parameterTypes"].Select(t => (string)t).ToArray())
                    ?? throw new MissingMethodException(serviceName, (string)request["method"]);

                var parameters = method.GetParameters();
                var arguments = request["parameters"].Select((token, i) => token.Type == JTokenType.Null ? null : token.ToObject(parameters[i].ParameterType)).ToArray();
                object result;
                try
                {
                    result = method.Invoke(service, arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }

                if (result is Task task)
                {
                    await task.ConfigureAwait(false);
                    result = IpcContract.ResultType(method) == null ? null : task.GetType().GetProperty("Result").GetValue(task);
                }

                return new JObject { ["ok"] = true, ["result"] = result == null ? JValue.CreateNull() : JToken.FromObject(result) };
            }
            catch (Exception e)
            {
                var answer = new JObject { ["ok"] = false, ["error"] = e.Message };
                var faultType = e.GetType();
                if (e is FaultException && faultType.IsGenericType)
                {
                    var detail = faultType.GetProperty("Detail").GetValue(e);
                    answer["detailType"] = faultType.GetGenericArguments()[0].AssemblyQualifiedName;
                    answer["detail"] = detail == null ? JValue.CreateNull() : JToken.FromObject(detail);
                }

                return answer;
            }
        }

        /// <summary>The service registered under the contract name: as a keyed service where the container has them, else the one implementing that contract.</summary>
        private object Resolve(string serviceName)
        {
            var keyed = services.GetType().GetInterfaces().FirstOrDefault(i => i.Name == "IKeyedServiceProvider");
            var service = keyed?.GetMethod("GetKeyedService")?.Invoke(services, new object[] { typeof(IIpcService), serviceName });
            return service ?? services.GetServices<IIpcService>()
                .FirstOrDefault(s => s.GetType().GetInterfaces().Any(i => i.Name == serviceName));
        }
    }
}
