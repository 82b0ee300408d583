using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BackOffice;
using Brarovo.CashServer.Agent;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Xunit;

namespace Brarovo.Tests.BackOffice
{
    /// <summary>
    /// The cash server's own client code against the back-office stand-in on a loopback port: the
    /// terminal registration and its check by token (005 TerminalRegistrator), and remote methods
    /// through a server session (011 ServerSession, RemoteMethodCaller).
    /// </summary>
    public class BackOfficeStandInTests : IDisposable
    {
        private readonly BackOfficeServer server;
        private readonly string serverUrl;

        public BackOfficeStandInTests()
        {
            EntitiesRegistry.RegisterClasses();
            var port = FreePort();
            serverUrl = "http://127.0.0.1:" + port + BackOfficeServer.BasePath;
            server = new BackOfficeServer(BackOfficeData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"),
                Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")), port);
            server.Start();
        }

        public void Dispose()
        {
            ServerSession.Disconnect();
            server.Dispose();
        }

        [Fact]
        public void ARegisteredTerminalIsCheckedByTheTokenItWasGiven()
        {
            var terminalId = Guid.NewGuid();

            Assert.Equal(RegisterTerminalResult.LoginPasswordIncorrect, Register(terminalId, "admin", "wrong", null, out _));
            Assert.Equal(RegisterTerminalResult.Ok, Register(terminalId, "admin", "admin", null, out var token));
            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(RegisterTerminalResult.Ok, Register(terminalId, null, null, token, out _));
            Assert.Equal(RegisterTerminalResult.InvalidToken, Register(terminalId, null, null, token + "x", out _));
        }

        [Fact]
        public void RemoteMethodsAnswerASessionOfAKnownUserOnly()
        {
            ServerSession.DoConnect(new Session(serverUrl, "admin", MathUtil.HexSHA1("admin")));
            Assert.NotNull(new RemoteMethodCaller("authorization", "authorize").Call<Guid?>(Guid.NewGuid(), null, new object[0]));

            var getUpdate = new RemoteMethodCaller("update", "getEntitiesUpdate");
            getUpdate.AddArg("fromRevision", typeof(int));
            getUpdate.AddArg("timeoutMillis", typeof(int));
            getUpdate.AddArg("useRawEntities", typeof(bool?));
            var update = getUpdate.Call<EntitiesUpdate>(Guid.NewGuid(), null, new object[] { -1, 0, null });
            Assert.True(update.FullUpdate);
            var context = new DeserializationContext();
            var entities = update.Items.Select(i => Serializer.Deserialize(typeof(object), System.Xml.XmlReader.Create(new StringReader(i.Xml)), context, false)).ToList();
            var espresso = entities.OfType<Product>().Single(p => p.Num == "1");
            Assert.Equal(2.50m, espresso.DefaultSalePrice);
            Assert.Same(entities.OfType<ProductGroup>().Single(), espresso.Parent);

            ServerSession.DoConnect(new Session(serverUrl, "admin", MathUtil.HexSHA1("wrong")));
            var refused = Assert.Throws<BrarovoServiceConnectionException>(
                () => new RemoteMethodCaller("authorization", "authorize").Call<Guid?>(Guid.NewGuid(), null, new object[0]));
            Assert.Equal(ConnectionResult.AUTH_FAILED, refused.Result);
        }

        private RegisterTerminalResult Register(Guid terminalId, string login, string password, string token, out string newToken)
        {
            return TerminalRegistrator.RegisterTerminal(new RegisterTerminalData
            {
                ServerUrl = serverUrl,
                TerminalId = terminalId,
                TerminalName = "test",
                UserName = login,
                UserPassword = password,
                Token = token,
            }, out newToken);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private sealed class Session : ServerSession
        {
            public Session(string serverUrl, string login, string passwordHash)
                : base(null, serverUrl, 10000, login, passwordHash)
            {
            }
        }
    }
}
