using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// A new device is named after its driver's description, so a customer display driver has one.
    /// </summary>
    public class CustomerDisplayDriverTests
    {
        [Fact]
        public void ADisplayDriverIsDescribed()
        {
            AgentDriver driver = new FV2029Driver();

            Assert.Equal("Customer display driver", driver.Description);
        }
    }
}
