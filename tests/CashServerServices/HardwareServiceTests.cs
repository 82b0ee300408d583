using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.Data;
using NSubstitute;
using Xunit;
using IAgentWrapper = Brarovo.CashServer.Services.IAgentWrapper;
using DriverType = Brarovo.CashServer.Services.Data.Hardware.DriverType;

namespace Brarovo.Tests.CashServerServices
{
    /// <summary>
    /// The cash server's hardware list (internal, reached through its type): registers missing from the
    /// agent's list come from the server entities, a null driver's as Null, the cash server's own as Virtual.
    /// </summary>
    public class HardwareServiceTests
    {
        [Fact]
        public void RegistersOutsideTheAgentListTakeTheirDriverKind()
        {
            var agentId = Guid.NewGuid();
            var nullDriven = Register(agentId, true, new ChequePrinterNullDriver());
            var cashServerDriven = Register(agentId, false, new CashServerDriverSub(new CashServerDriver(null), null));
            var otherAgents = Register(Guid.NewGuid(), true, new ChequePrinterNullDriver());
            var registers = new[] { nullDriven, cashServerDriven, otherAgents };
            var entitiesManager = Substitute.For<IEntitiesManager>();
            entitiesManager.ServerEntities.GetAllNotDeleted(Arg.Any<Func<ICashRegister, bool>>())
                .Returns(ci => registers.Where(ci.Arg<Func<ICashRegister, bool>>()).ToList());
            entitiesManager.ServerEntities.GetAllNotDeleted(Arg.Any<Func<IScaleDevice, bool>>()).Returns(new List<IScaleDevice>());
            entitiesManager.ServerEntities.GetAllNotDeleted(Arg.Any<Func<Brarovo.CashServer.Data.Printer, bool>>())
                .Returns(new List<Brarovo.CashServer.Data.Printer>());
            var agentWrapper = Substitute.For<IAgentWrapper>();
            agentWrapper.GetDevicesList().Returns(new AgentInfo());
            var devicesService = Substitute.For<IDevicesService>();
            devicesService.GetDevicesInfos().Returns(new AgentDeviceInfo[0]);
            var configService = Substitute.For<IConfigService>();
            configService.CashServerConfig.AgentId.Returns(agentId);
            var type = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.Services.HardwareService", true);
            var service = (IHardwareService)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { agentWrapper, devicesService, entitiesManager, Substitute.For<IServiceClientFactory>(), configService, null }, null);

            var devices = service.GetExistingDevices();

            Assert.Equal(new[] { nullDriven.Id, cashServerDriven.Id }, devices.Select(d => d.Id));
            Assert.Equal(new[] { DriverType.Null, DriverType.Virtual }, devices.Select(d => d.DriverType).ToArray());
            Assert.All(devices, d => Assert.Equal(HardwareType.CashRegister, d.Type));
        }

        private static ICashRegister Register(Guid agentId, bool isNullDriver, AgentDriver driver)
        {
            var register = Substitute.For<ICashRegister>();
            register.Id.Returns(Guid.NewGuid());
            register.AgentId.Returns(agentId);
            register.IsNullDriver.Returns(isNullDriver);
            register.Driver.Returns(driver);
            register.FriendlyName.Returns("register");
            return register;
        }
    }
}
