using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using NSubstitute.Extensions;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A plug-in's external operation on another terminal (Services/Api/RemoteApiOperationsClient,
    /// internal): it is called through the remote API server at the address of the terminal's agent,
    /// and a terminal whose agent or address is unknown is reported through the caller's factory.
    /// </summary>
    public class RemoteApiOperationsClientTests
    {
        private static readonly Type Server = ServiceFakes.Library.GetType("Brarovo.CashServer.Services.Api.IRemoteApiOperationsServer", true);
        private static readonly Type Bytes = ServiceFakes.Library.GetType("Brarovo.CashServer.Services.RemoteServiceContracts.ProtoArray`1", true).MakeGenericType(typeof(byte));
        private readonly INetworkingService networking = Substitute.For<INetworkingService>();
        private readonly IServiceCaller caller = Substitute.For<IServiceCaller>();
        private readonly IEntitiesManager entities = Substitute.For<IEntitiesManager>();
        private readonly IAgent agent = Substitute.For<IAgent>();
        private readonly ITerminal terminal = Substitute.For<ITerminal>();
        private readonly IRemoteApiOperationsClient client;

        public RemoteApiOperationsClientTests()
        {
            var id = Guid.NewGuid();
            agent.Id.Returns(id);
            terminal.AgentId.Returns(id);
            terminal.FriendlyName.Returns("Bar");
            client = (IRemoteApiOperationsClient)ServiceFakes.Create("Brarovo.CashServer.Services.Api.RemoteApiOperationsClient", networking, caller, entities);
        }

        [Fact]
        public void TheOperationRunsOnTheServerAtTheAgentsAddress()
        {
            entities.ServerEntities.TryGet<IAgent>(agent.Id).Returns(agent);
            networking.GetAgentAddress(agent).Returns("net.tcp://bar:9042");
            var answer = Bytes.GetMethod("op_Implicit", new[] { typeof(byte[]) }).Invoke(null, new object[] { new byte[] { 7, 8 } });
            typeof(ReturnsForAllExtensions).GetMethods().Single(m => m.Name == "ReturnsForAll" && m.GetParameters()[1].ParameterType.IsGenericParameter)
                .MakeGenericMethod(typeof(Task<>).MakeGenericType(Bytes))
                .Invoke(null, new[] { caller, typeof(Task).GetMethod("FromResult").MakeGenericMethod(Bytes).Invoke(null, new[] { answer }) });
            var caller2 = Guid.NewGuid();

            var result = client.CallExternalOperation(42, "Stock", "Reserve", terminal, new byte[] { 1 }, "Caller", 43, caller2, (code, text) => new Exception(text));

            Assert.Equal(new byte[] { 7, 8 }, result);
            var call = caller.ReceivedCalls().Single();
            Assert.Equal("net.tcp://bar:9042", call.GetArguments()[0]);
            var sent = (MethodCallExpression)((LambdaExpression)call.GetArguments()[1]).Body;
            Assert.Equal(Server.GetMethod("CallExternalOperation"), sent.Method);
            var args = sent.Arguments.Select(a => Expression.Lambda(Expression.Convert(a, typeof(object))).Compile().DynamicInvoke()).ToArray();
            Assert.Equal(new object[] { 42, "Stock", "Reserve", "Caller", 43, caller2 }, new[] { args[0], args[1], args[2], args[4], args[5], args[6] });
            Assert.Equal(new byte[] { 1 }, ((System.Collections.Generic.IEnumerable<byte>)args[3]).ToArray());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ATerminalWhoseAgentCannotBeReachedIsReportedAndNotCalled(bool agentKnown)
        {
            entities.ServerEntities.TryGet<IAgent>(agent.Id).Returns(agentKnown ? agent : null);
            networking.GetAgentAddress(agent).Returns((string)null);

            var error = Assert.Throws<InvalidOperationException>(() => client.CallExternalOperation(42, "Stock", "Reserve", terminal, new byte[0], "Caller", 43,
                Guid.NewGuid(), (code, text) => new InvalidOperationException(code + " " + text)));

            Assert.StartsWith("1 Terminal “Bar”", error.Message);
            Assert.Empty(caller.ReceivedCalls());
        }
    }
}
