using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// A Shtrih FR-F register prints 36 columns (18 in the wide fonts) unless the device gives its
    /// own width, of which the wide fonts take half.
    /// </summary>
    public class ShtrihFrfDriverTests
    {
        [Fact]
        public void ChequeWidthIs36UnlessTheDeviceGivesItsOwn()
        {
            var driver = new ShtrihFRFDriver();

            driver.InitPrintParams(null, null);
            Assert.Equal(36, driver.Font0Width);
            Assert.Equal(18, driver.Font1Width);

            driver.InitPrintParams(null, 42);
            Assert.Equal(42, driver.Font0Width);
            Assert.Equal(21, driver.Font1Width);
        }
    }
}
