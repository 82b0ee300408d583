using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// A device type parses from its own text, the camera that API V6/V7 plug-ins name too.
    /// </summary>
    public class DeviceTypeTests
    {
        [Fact]
        public void CameraParsesFromItsText()
        {
            Assert.Same(DeviceType.CAMERA_DEVICE, DeviceType.Parse(DeviceType.CAMERA_DEVICE.ToString()));
            Assert.Contains(DeviceType.CAMERA_DEVICE, DeviceType.VALUES);
        }
    }
}
