using System;
using System.IO;
using System.Linq;
using System.Reflection;
using IxteMex.Api.Common;
using IxteMex.Api.Licensing;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The host builds a plug-in's services from every registered version's factories (V7-V10 and
    /// the V10 previews): an API plug-in gets each version's services under that version's contract,
    /// its operation service too, the management and internal operation services only if it is one
    /// of the product's own; an inner plug-in gets no
    /// API-only service. Internal members and the host's plug-in type are reached by reflection.
    /// </summary>
    public class ServiceProviderFactoryTests
    {
        private static readonly string[] Versions = { "V7", "V8", "V9", "V10", "V10Preview1", "V10Preview2" };

        /// <summary>The service of the given class, as a plug-in finds it by one of the class's interfaces; null if none.</summary>
        internal static object Find(IServiceProvider services, string className)
        {
            var type = typeof(ServiceProviderFactory).Assembly.GetType("IxteMex.Api." + className, true);
            return type.GetInterfaces().Select(services.GetService).FirstOrDefault(s => s != null && s.GetType() == type);
        }

        internal static IServiceProvider CreateApiProvider(Type factory, string pluginName)
        {
            var host = Activator.CreateInstance(typeof(ServiceProviderFactory).GetNestedType("InnerPluginHost", BindingFlags.NonPublic),
                pluginName, "1.0", LicensableOperations.None);
            var folder = Path.Combine(Path.GetTempPath(), "brarovo-tests-plugins");
            var create = factory.GetMethod("CreateApiPluginsServiceProvider", BindingFlags.Static | BindingFlags.NonPublic);
            return (IServiceProvider)create.Invoke(null, new[] { host, Path.Combine(folder, "configs"), Path.Combine(folder, "storage") });
        }

        [Theory]
        [InlineData("IxteMex.Api.Delivery", true)]
        [InlineData("Vendor.Plugin", false)]
        public void ManagementAndInternalOperationsGoOnlyToTheProductsOwnPlugins(string pluginName, bool special)
        {
            var services = CreateApiProvider(typeof(ServiceProviderFactory), pluginName);

            foreach (var version in Versions)
            {
                Assert.NotNull(Find(services, version + ".LicensingService"));
                Assert.Equal(special, Find(services, version + ".Management.ManagementService") != null);
                var internals = typeof(ServiceProviderFactory).Assembly.GetType("IxteMex.Api." + version + ".OperationServiceInternal", true)
                    .GetInterfaces().Single(i => i.Name == "IOperationServiceInternal");
                Assert.NotNull(services.GetService(internals.Assembly.GetType("IxteMex.Api.IOperationService", true)));
                Assert.Equal(special, services.GetService(internals) != null);
            }
        }

        [Fact]
        public void InnerPluginGetsNoApiOnlyService()
        {
            var services = ServiceProviderFactory.CreateInnerPluginsServiceProvider("IxteMex.Api.Delivery", "1.0");

            foreach (var version in Versions)
            {
                Assert.NotNull(Find(services, version + ".NotificationService"));
                Assert.Null(Find(services, version + ".PluginIntegrationService"));
                Assert.Null(Find(services, version + ".LicensingService"));
                Assert.Null(Find(services, version + ".Management.ManagementService"));
            }
        }
    }
}
