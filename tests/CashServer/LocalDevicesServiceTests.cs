using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// LocalDevicesService (internal, built by reflection): when the group changes it takes this
    /// terminal's points of sale (those on its own agent's registers) and picks the default one and
    /// its register; with none the terminal is a waiter station.
    /// </summary>
    public class LocalDevicesServiceTests
    {
        private readonly Guid agentId = Guid.NewGuid();
        private readonly IGroup group = Substitute.For<IGroup>();
        private readonly ILocalDevicesService service;
        private readonly IEntitiesManager entities = Substitute.For<IEntitiesManager>();
        private readonly Subject<Unit> groupChanges = new Subject<Unit>();

        static LocalDevicesServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        public LocalDevicesServiceTests()
        {
            var factory = ServiceFactory.Instance;
            factory.Config.CashServerConfig.AgentId.Returns(agentId);
            factory.Config.Group.Current.Returns(group);
            factory.Config.Group.IsValid.Returns(true);
            group.AllowFiscalGroupOverride.Returns(FiscalGroupOverrideType.ORDER_TYPE);
            var config = Substitute.For<IConfigService>();
            config.Group.IsValid.Returns(true);
            config.Group.ChangesObservable.Returns(groupChanges);
            entities.ServerEntities.GetAllNotDeleted(Arg.Any<Func<ITerminal, bool>>()).Returns(new[] { Substitute.For<ITerminal>() });
            var provider = Substitute.For<IServiceProvider>();
            provider.GetService(typeof(IServiceFactory)).Returns(factory);
            service = (ILocalDevicesService)Activator.CreateInstance(
                typeof(IServiceFactory).Assembly.GetType("Brarovo.CashServer.Services.LocalDevicesService", true),
                config, entities, Substitute.For<IMainThreadDispatcher>(), provider);
            service.Init();
        }

        [Fact]
        public void AGroupChangePicksTheTerminalsPointsOfSaleAndTheMarkedDefaultWithItsRegister()
        {
            var hall = PointOfSale("Hall", true, true);
            var bar = PointOfSale("Bar", true, false);
            var remote = PointOfSale("Annex", false, false);
            Group(hall, bar, remote);

            groupChanges.OnNext(Unit.Default);

            Assert.Same(hall, service.DefaultPointOfSale);
            Assert.Same(hall.CashRegister, service.DefaultCashRegister);
            Assert.Equal(new[] { hall.CashRegister, bar.CashRegister }, service.CashRegisters);
            Assert.False(service.IsWaiterStation);
        }

        [Theory]
        [InlineData(true, "Bar")]
        [InlineData(false, null)]
        public void WithoutAMarkedDefaultTheFirstIsTakenAndWithNoneTheTerminalIsAWaiterStation(bool local, string expected)
        {
            Group(PointOfSale("Hall", local, false), PointOfSale("Bar", local, false));

            groupChanges.OnNext(Unit.Default);

            Assert.Equal(expected, service.DefaultPointOfSale?.Name);
            Assert.Same(service.DefaultPointOfSale?.CashRegister, service.DefaultCashRegister);
            Assert.Equal(expected == null, service.IsWaiterStation);
        }

        /// <summary>The default register serves FFD 1.2 marking when it can; else another register that can.</summary>
        [Theory]
        [InlineData(true, true, "Hall")]
        [InlineData(false, true, "Bar")]
        [InlineData(false, false, null)]
        public void TheFfd12RegisterIsTheDefaultOneWhenItCanElseAnotherThatCan(bool defaultFfd12, bool otherFfd12, string expected)
        {
            var hall = PointOfSale("Hall", true, true);
            var bar = PointOfSale("Bar", true, false);
            hall.CashRegister.IsOfdVersion12OrHigher.Returns(defaultFfd12);
            bar.CashRegister.IsOfdVersion12OrHigher.Returns(otherFfd12);
            Group(hall, bar);
            groupChanges.OnNext(Unit.Default);

            var register = service.GetCashRegisterFfd12ForLocalTerminal();

            Assert.Same(expected == "Hall" ? hall.CashRegister : expected == "Bar" ? bar.CashRegister : null, register);
        }

        /// <summary>A registered terminal with its entities whose local terminal no group has given yet has no group.</summary>
        [Fact]
        public void BeforeAGroupGivesTheLocalTerminalTheSetupStatusIsGroupNotDefine()
        {
            var config = Substitute.For<ISerializableConfigService>();
            config.CashServerConfig.TerminalRegistered.Returns(true);
            // Its database size check takes the entities storage's path, which is kept for the process: a temporary one.
            HomePathHelper.SetCustomGetAppDataPathHandler(() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            HomePathHelper.InitHomePath(false);
            var diagnostics = (Brarovo.CashServer.Services.IDiagnosticsService)Activator.CreateInstance(
                typeof(IServiceFactory).Assembly.GetType("Brarovo.CashServer.Services.Diagnostics.DiagnosticsService", true),
                config, Substitute.For<IRmsConnectionService>(), entities, service);
            HomePathHelper.SetCustomGetAppDataPathHandler(null);
            HomePathHelper.InitHomePath(false);

            Assert.Equal(CashServerSetupStatus.GroupNotDefine, diagnostics.GetSetupStatus());
        }

        private IPointOfSale PointOfSale(string name, bool local, bool isDefault)
        {
            var register = Substitute.For<ICashRegister>();
            register.AgentId.Returns(local ? agentId : Guid.NewGuid());
            var pointOfSale = Substitute.For<IPointOfSale>();
            pointOfSale.Name.Returns(name);
            pointOfSale.Id.Returns(Guid.NewGuid());
            pointOfSale.IsDefault.Returns(isDefault);
            pointOfSale.CashRegister.Returns(register);
            return pointOfSale;
        }

        private void Group(params IPointOfSale[] pointsOfSale)
        {
            group.PointsOfSale.Returns(pointsOfSale);
            group.FiscalGroupOverrideByOrderType.Returns(new Dictionary<IOrderType, List<IPointOfSale>> { [Substitute.For<IOrderType>()] = pointsOfSale.ToList() });
        }
    }
}
