using System;
using System.IO;
using IxteMex.Api.Delivery;
using Xunit;

namespace Brarovo.Tests.Delivery
{
    public class SerializableConfigTests
    {
        [Fact]
        public void AMissingConfigIsWrittenWithDefaultsAndItsTerminalIdKeptOnTheNextStart()
        {
            var path = Path.Combine(Path.GetTempPath(), "deliveryPluginConfig-" + Guid.NewGuid() + ".xml");
            try
            {
                var created = SerializableConfig.Load(path);

                Assert.True(File.Exists(path));
                Assert.Equal(SerializableConfig.DefaultServerUrl, created.ServerUrl);
                Assert.Equal(TimeSpan.FromSeconds(60), created.ConnectToServerDelay);
                Assert.Equal(600000, created.ServiceMethodTimeoutMilliseconds);
                Assert.NotEqual(Guid.Empty, created.TerminalId);

                var reloaded = SerializableConfig.Load(path);
                Assert.Equal(created.TerminalId, reloaded.TerminalId);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
