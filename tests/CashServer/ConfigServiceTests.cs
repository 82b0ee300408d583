using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server's config service (internal, reached through its type): switching the hardware
    /// keyboard saves the config and tells subscribers, setting the same value again does neither;
    /// before any group is known the routine is readable (the first office request names it); before
    /// the server's composite update the corporated properties are an empty set (the first entities
    /// update converts users by their department).
    /// </summary>
    public class ConfigServiceTests
    {
        static ConfigServiceTests()
        {
            var container = Brarovo.Framework.Common.UnityHelper.GetFactoryContainer();
            if (!Unity.UnityContainerExtensions.IsRegistered(container, typeof(IServiceFactory)))
                Unity.UnityContainerExtensions.RegisterInstance(container, Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void BeforeTheCompositeUpdateTheCorporatedPropertiesHaveNoDepartment()
        {
            ServiceFactory.Instance.FrontEntities.TryGetSingleton<Brarovo.CashServer.Data.FrontCorporatedProperties>()
                .Returns((Brarovo.CashServer.Data.FrontCorporatedProperties)null);
            var type = typeof(IConfigService).Assembly.GetType("Brarovo.CashServer.Services.Config.ConfigService", true);
            var service = (IConfigService)Activator.CreateInstance(type, Substitute.For<ISerializableConfigService>());

            Assert.Equal(Guid.Empty, service.CorporatedProps.DepartmentId);
        }

        [Fact]
        public void HardwareKeyboardChangeIsSavedAndRaisedOnlyWhenTheValueChanges()
        {
            var config = Substitute.For<ICashServerConfig>();
            var serializableConfig = Substitute.For<ISerializableConfigService>();
            serializableConfig.CashServerConfig.Returns(config);
            var type = typeof(IConfigService).Assembly.GetType("Brarovo.CashServer.Services.Config.ConfigService", true);
            var service = (IConfigService)Activator.CreateInstance(type, serializableConfig);
            var raised = 0;
            service.UseHardwareKeyboardChanged += (sender, e) => raised++;

            service.UseHardwareKeyboard = true;
            service.UseHardwareKeyboard = true;

            Assert.True(config.UseHardwareKeyboard);
            Assert.Equal(1, raised);
            config.Received(1).Save();
        }

        [Fact]
        public void BeforeAnyGroupIsKnownTheRoutineIsFastFood()
        {
            var serializableConfig = Substitute.For<ISerializableConfigService>();
            var type = typeof(IConfigService).Assembly.GetType("Brarovo.CashServer.Services.Config.ConfigService", true);
            var service = (IConfigService)Activator.CreateInstance(type, serializableConfig);
            type.GetField("group", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(service, Activator.CreateInstance(type.Assembly.GetType("Brarovo.CashServer.Services.Config.GroupSettingsService", true)));

            Assert.Equal(Brarovo.CashServer.Services.Core.CashServerRoutine.FastFood, service.Routine);
            Assert.Null(service.ActualRoutine);
        }
    }
}
