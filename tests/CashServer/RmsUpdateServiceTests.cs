using System;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The entities update loop (internal, reached through its type): a round whose wait on the server
    /// fails reports the connection lost, with the failure.
    /// </summary>
    public class RmsUpdateServiceTests
    {
        [Fact]
        public void FailedWaitOnServerReportsConnectionLost()
        {
            var failure = new InvalidOperationException("no server");
            var wait = Substitute.For<IServiceMethodCall<object>>();
            wait.CallSync().Returns(_ => throw failure);
            var clients = Substitute.For<IServiceClientFactory>();
            clients.UpdateService.WaitEntitiesUpdate(5, Arg.Any<int>(), Arg.Any<bool?>()).Returns(wait);
            var entitiesManager = Substitute.For<IEntitiesManager>();
            entitiesManager.ServerEntities.EntitiesUpdateRevision.Returns(5);
            var type = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.Services.RmsUpdateService", true);
            var service = (IRmsUpdateService)Activator.CreateInstance(type, clients, entitiesManager, Substitute.For<ISerializableConfigService>());
            bool? error = null;
            Exception reported = null;
            var raised = new ManualResetEventSlim();
            service.ConnectionStatusChanged += (e, exception) => { error = e; reported = exception; raised.Set(); };

            using (service)
            {
                service.BeginListen();
                Assert.True(raised.Wait(TimeSpan.FromSeconds(10)));
            }

            Assert.True(error);
            Assert.Same(failure, reported);
        }
    }
}
