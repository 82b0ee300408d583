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
    /// before any group is known the routine is readable (the first office request names it).
    /// </summary>
    public class ConfigServiceTests
    {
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
