using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server's config service (internal, reached through its type): switching the hardware
    /// keyboard saves the config and tells subscribers, setting the same value again does neither.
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
    }
}
