using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    public class PrinterRawCommandTests
    {
        [Fact]
        public void RawCommandsAreHexBytesSeparatedBySingleSpacesAndAnyBadTokenRefusesTheWholeCommand()
        {
            var driver = new EpsonT88Driver();

            Assert.True(driver.TryParseHexStringToByteArray("1B 70 00 7F", out var bytes));
            Assert.Equal(new byte[] { 0x1B, 0x70, 0x00, 0x7F }, bytes);
            Assert.False(driver.TryParseHexStringToByteArray("1B  70", out bytes));
            Assert.Null(bytes);
            Assert.False(driver.TryParseHexStringToByteArray("", out bytes));
        }
    }
}
