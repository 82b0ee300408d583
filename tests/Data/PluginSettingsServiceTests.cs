using System;
using System.Collections.Generic;
using Brarovo.Common.Plugins;
using Xunit;

namespace Brarovo.Tests.Data
{
    public class PluginSettingsServiceTests
    {
        [Fact]
        public void SettingsRoundTripWithTheirKindsAndValues()
        {
            var xml = new List<Setting>
            {
                new TextBox { Key = "url", Value = "http://host", MaxLength = 40 },
                new CheckBox { Key = "enabled", Value = true },
            }.Serialize();

            var back = PluginSettingsService.Deserialize(xml);

            var text = Assert.IsType<TextBox>(back[0]);
            Assert.Equal("url", text.Key);
            Assert.Equal("http://host", text.Value);
            Assert.Equal(40, text.MaxLength);
            Assert.True(Assert.IsType<CheckBox>(back[1]).Value);
        }

        [Fact]
        public void MissingDataReadsAsNoSettingsAndTooLargeDataIsRejected()
        {
            Assert.Empty(PluginSettingsService.Deserialize(""));
            var huge = new List<Setting> { new TextBox { Key = "k", Value = new string('x', 50000) } };
            Assert.Throws<ArgumentException>(() => huge.Serialize());
        }
    }
}
