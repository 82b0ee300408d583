using System.Linq;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// The hardware setup offers each device type's drivers, each with starting settings under that
    /// device type's name (the key the agent's devices are matched by).
    /// </summary>
    public class DeviceHierarchyTests
    {
        [Fact]
        public void EachDeviceTypeOffersItsDriversWithSettingsOfItsOwn()
        {
            var offered = DeviceHierarchy.DeviceTypes.SelectMany(type => type.DriverSettings.Select(item =>
            {
                var settings = item.CreateDriverSettingsDelegate();
                Assert.True(settings == null || settings.JavaDevice == type.JavaDevice);
                return (Driver: item.CreateDriverDelegate(), Settings: settings);
            })).ToList();

            Assert.IsType<AtolDriverSettings>(offered.Single(model => model.Driver is AtolDriver).Settings);
            Assert.Equal("Shtrih_Scales", ((ScaleDriverSettings)offered.Single(model => model.Driver is ShtrihScaleDriver).Settings).ScaleName);
            Assert.IsType<FV2029Settings>(offered.Single(model => model.Driver is FV2029Driver).Settings);
            Assert.IsType<PowerDeviceDriverSettings>(offered.Single(model => model.Driver is PowerDeviceDriver).Settings);
            Assert.IsType<CashDrawerDriverSettings>(offered.Single(model => model.Driver is OPOSCashDrawerDriver).Settings);
        }
    }
}
