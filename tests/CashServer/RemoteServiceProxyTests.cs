using System;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Sync;
using Brarovo.Framework.Exceptions;
using Microsoft.Extensions.Hosting;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    [ServiceContract]
    public interface IRedirectedContract
    {
        [OperationContract]
        string Remote(string text);

        string Local();
    }

    /// <summary>
    /// On a terminal, a redirected service's operations go to the main cash's address and its
    /// in-process members stay local; an unreachable main cash is a lost front connection.
    /// </summary>
    public class RemoteServiceProxyTests
    {
        private readonly IMainCashService mainCash = Substitute.For<IMainCashService>();
        private readonly INetworkingService networking = Substitute.For<INetworkingService>();
        private readonly IServiceCaller caller = Substitute.For<IServiceCaller>();
        private readonly IRedirectedContract local = Substitute.For<IRedirectedContract>();
        private readonly IAgent mainCashAgent = Substitute.For<IAgent>();

        private IRedirectedContract CreateProxy()
        {
            mainCash.IsMainCash.Returns(false);
            mainCash.MainCashAgent.Returns(mainCashAgent);
            networking.GetAgentAddress(mainCashAgent).Returns("10.0.0.5");
            return RemoteServiceProxy<IRedirectedContract>.Decorate(mainCash, networking, Substitute.For<IConfigService>(), caller,
                Substitute.For<IServiceLocator>(), Substitute.For<IHostApplicationLifetime>(), true, local);
        }

        [Fact]
        public void OperationGoesToMainCashInProcessMemberStaysLocal()
        {
            var proxy = CreateProxy();
            Expression<Func<IRedirectedContract, object>> sent = null;
            caller.CallRemoteService("10.0.0.5", Arg.Do<Expression<Func<IRedirectedContract, object>>>(e => sent = e), Arg.Any<CancellationToken>())
                .Returns(Task.FromResult<object>("pong"));
            local.Local().Returns("here");

            Assert.Equal("pong", proxy.Remote("ping"));
            Assert.Equal("here", proxy.Local());
            var onMainCash = Substitute.For<IRedirectedContract>();
            sent.Compile()(onMainCash);
            onMainCash.Received().Remote("ping");
            local.DidNotReceive().Remote(Arg.Any<string>());
        }

        [Fact]
        public void OnMainCashServiceFaultReachesCallerWrapped()
        {
            var proxy = CreateProxy();
            mainCash.IsMainCash.Returns(true);
            local.Remote("ping").Returns(_ => throw new FaultException<string>("busy", "busy"));

            var error = Assert.Throws<OperationFaultException<string>>(() => proxy.Remote("ping"));
            Assert.Equal("busy", error.Detail);
            caller.DidNotReceiveWithAnyArgs().CallRemoteService<IRedirectedContract, object>(null, null);
        }

        [Fact]
        public void UnreachableMainCashIsFrontConnectionLossAndForgetsItsAddress()
        {
            var proxy = CreateProxy();
            caller.CallRemoteService("10.0.0.5", Arg.Any<Expression<Func<IRedirectedContract, object>>>(), Arg.Any<CancellationToken>())
                .Returns(Task.FromException<object>(new BrarovoEndpointNotFoundException("no endpoint", null)));

            Assert.Throws<FrontConnectionException>(() => proxy.Remote("ping"));
            networking.Received().InvalidateAgentAddress(mainCashAgent, "10.0.0.5");
        }
    }
}
