using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Brarovo.Common.Services.ConnectionCode;
using Xunit;

namespace Brarovo.Tests.Delivery
{
    /// <summary>
    /// The connection code lookup against a service of the test's own on localhost: a known code
    /// gives its terminal, any other the service answers 404 for.
    /// </summary>
    public class ConnectionCodeServiceTests : IDisposable
    {
        private static readonly Guid TerminalId = Guid.NewGuid();
        private readonly HttpListener listener = new HttpListener();
        private readonly string previousUrl = ConnectionCodeService.ServiceUrl;

        public ConnectionCodeServiceTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var url = "http://localhost:" + port + "/code/";
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Serve);
            ConnectionCodeService.ServiceUrl = url;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                if (body.Contains("\"code\":123456"))
                {
                    var reply = Encoding.UTF8.GetBytes("{\"code\":\"123456\",\"serverUrl\":\"rms.local:8080/brarovo\",\"agentId\":\""
                        + Guid.Empty + "\",\"terminalId\":\"" + TerminalId + "\"}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        [Fact]
        public void AnIssuedCodeGivesItsTerminal()
        {
            var info = ConnectionCodeService.GetTerminalInfo("123456", out var failReason);

            Assert.Equal(ConnectionCodeServiceFailReason.None, failReason);
            Assert.Equal(TerminalId, info.TerminalId);
            Assert.Equal("rms.local:8080/brarovo", info.ServerUrl);
        }

        [Fact]
        public void AnUnknownCodeIsNotFound()
        {
            var info = ConnectionCodeService.GetTerminalInfo("654321", out var failReason);

            Assert.Null(info);
            Assert.Equal(ConnectionCodeServiceFailReason.CodeNotFound, failReason);
        }

        public void Dispose()
        {
            ConnectionCodeService.ServiceUrl = previousUrl;
            listener.Close();
        }
    }
}
