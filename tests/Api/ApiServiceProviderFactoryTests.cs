using IxteMex.Api;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The V4-V6 plug-ins' services: each version's own, and the internal operation services only for
    /// the product's own plug-ins.
    /// </summary>
    public class ApiServiceProviderFactoryTests
    {
        [Theory]
        [InlineData("IxteMex.Api.Updater", true)]
        [InlineData("Vendor.Plugin", false)]
        public void InternalOperationsGoOnlyToTheProductsOwnPlugins(string pluginName, bool special)
        {
            var services = ServiceProviderFactoryTests.CreateApiProvider(typeof(ApiServiceProviderFactory), pluginName);

            foreach (var version in new[] { "V4", "V5", "V6" })
            {
                Assert.NotNull(ServiceProviderFactoryTests.Find(services, version + ".OperationService"));
                Assert.Equal(special, ServiceProviderFactoryTests.Find(services, version + ".InternalOperationService") != null);
            }
        }
    }
}
