using IxteMex.Api.Licensing;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The hosting service takes no licence connection for the product's own plugins, so only their
    /// names, bare or followed by a version, may match.
    /// </summary>
    public class LicensingHelperTests
    {
        [Theory]
        [InlineData("IxteMex.Api.Delivery")]
        [InlineData("ixtemex.api.delivery-3.0")]
        [InlineData("IxteMex.Api.Delivery.v2")]
        [InlineData("IxteMex.Api.Updater.8.1.0.0")]
        public void ProductPluginsWithOrWithoutVersionAreSpecial(string pluginName)
        {
            Assert.True(LicensingHelper.IsSpecialPlugin(pluginName));
        }

        [Theory]
        [InlineData("IxteMex.Api.Deliveryx")]
        [InlineData("IxteMex.Api.Delivery.")]
        [InlineData("IxteMex.Api.Delivery.beta")]
        [InlineData("Vendor.Plugin")]
        public void OtherNamesAreNotSpecial(string pluginName)
        {
            Assert.False(LicensingHelper.IsSpecialPlugin(pluginName));
        }
    }
}
