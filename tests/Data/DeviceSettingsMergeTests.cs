using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.src.Extensions;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    public class DeviceSettingsMergeTests
    {
        [Fact]
        public void SavedValuesAreKeptInTheDefaultsOrderWhereTheyStillFitTheDriversSettings()
        {
            var defaults = new List<ExternalDeviceSetting>
            {
                new ExternalDeviceStringSetting("host", "Host", "localhost", 5),
                new ExternalDeviceBooleanSetting("fiscal", "Fiscal", false),
                new ExternalDeviceCustomEnumSetting("mode", "Mode", false)
                {
                    Values = new List<ExternalDeviceCustomEnumSettingValue>
                    {
                        new ExternalDeviceCustomEnumSettingValue("A", "A") { IsDefault = true },
                        new ExternalDeviceCustomEnumSettingValue("B", "B"),
                    },
                },
            };
            var saved = new List<ExternalDeviceSetting>
            {
                new ExternalDeviceCustomEnumSetting("mode", "Mode", false)
                {
                    Values = new List<ExternalDeviceCustomEnumSettingValue> { new ExternalDeviceCustomEnumSettingValue("B", "B") { IsDefault = true } },
                },
                new ExternalDeviceBooleanSetting("fiscal", "Fiscal", true),
                new ExternalDeviceStringSetting("host", "Host", "far-too-long", 0),
                new ExternalDeviceBooleanSetting("gone", "Gone", true),
            };

            var merged = AgentDevicesHelper.MergeSettings(saved, defaults);

            Assert.Equal(new[] { "host", "fiscal", "mode" }, merged.Select(s => s.Name));
            Assert.Equal("localhost", ((ExternalDeviceStringSetting)merged[0]).Value);
            Assert.True(((ExternalDeviceBooleanSetting)merged[1]).Value);
            Assert.Equal("B", ((ExternalDeviceCustomEnumSetting)merged[2]).Values.Single(v => v.IsDefault).Name);
        }

        [Fact]
        public void WithNothingSavedTheDefaultsAreTakenAsTheyAre()
        {
            var defaults = new List<ExternalDeviceSetting> { new ExternalDeviceBooleanSetting("fiscal", "Fiscal", true) };

            var merged = AgentDevicesHelper.MergeSettings(null, defaults);

            Assert.True(((ExternalDeviceBooleanSetting)Assert.Single(merged)).Value);
        }
    }
}
