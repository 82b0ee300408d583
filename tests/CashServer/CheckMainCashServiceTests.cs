using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.MainCash;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The check of the main terminal from a secondary one (Services/CheckMainCashService,
    /// internal): once the checks are done, or have nothing to do, each tick pings the main
    /// terminal, so a lost link is noticed.
    /// </summary>
    public class CheckMainCashServiceTests
    {
        private readonly IConfigService config = Substitute.For<IConfigService>();
        private readonly IMainCashInfoService mainCashInfo = Substitute.For<IMainCashInfoService>();
        private readonly IAgent mainCashAgent = Substitute.For<IAgent>();
        private readonly ICheckMainCashService service;

        public CheckMainCashServiceTests()
        {
            mainCashAgent.Id.Returns(Guid.NewGuid());
            service = (ICheckMainCashService)ServiceFakes.Create("Brarovo.CashServer.Services.CheckMainCashService", config, mainCashInfo);
            // The pending checks are shared by every instance; each case starts with both pending.
            foreach (var flag in new[] { "needPluginsCheck", "needRoutineCheck" })
                service.GetType().GetField(flag, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
        }

        private void Tick() => ServiceFakes.Call(service, "CheckMainCash", mainCashAgent);

        [Fact]
        public void WithNoOneListeningTheSecondTickPingsTheMainTerminal()
        {
            Tick();
            Tick();

            mainCashInfo.Received(1).Ping(mainCashAgent.Id);
        }

        [Fact]
        public void WithTheVersionCheckOffTheTickAfterTheRoutineCheckPingsTheMainTerminal()
        {
            config.CashServerConfig.IgnoreFrontVersionCheck.Returns(true);
            config.Routine.Returns(CashServerRoutine.TableService);
            mainCashInfo.GetMainCashRoutine().Returns(CashServerRoutine.TableService.ToString());
            service.OnIncompatibleWithMainCashPlugins += (sender, e) => { };
            service.OnIncompatibleWithMainCashRoutine += (sender, e) => { };

            Tick();
            Tick();

            mainCashInfo.DidNotReceive().GetMainCashPluginSet();
            mainCashInfo.Received(1).Ping(mainCashAgent.Id);
        }
    }
}
