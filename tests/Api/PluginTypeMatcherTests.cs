extern alias IxteMexApiV5;
using IxteMex.Api.Common;
using Xunit;
using V5 = IxteMexApiV5::IxteMex.Api.V5;

namespace Brarovo.Tests.Api
{
    /// <summary>A plug-in interface of no API version (matched by its full name, so not nested).</summary>
    public interface INoApiPlugin
    {
    }

    /// <summary>
    /// The host tells a plug-in's API version from the interface its type implements, and reads its
    /// single-instance and licence module marks from the type's metadata.
    /// </summary>
    public class PluginTypeMatcherTests
    {
        [V5.Attributes.SingleInstancePlugin, V5.Attributes.PluginLicenseModuleId(21005)]
        public sealed class MarkedV5Plugin : V5.IFrontPlugin
        {
            public void Dispose() {}
        }

        public sealed class PlainAndV5Plugin : INoApiPlugin, V5.IFrontPlugin
        {
            public void Dispose() {}
        }

        [Fact]
        public void V5PluginIsMatchedWithItsMarks()
        {
            var info = PluginTypeMatchers.TryMatchAnyPlugin<INoApiPlugin>(typeof(MarkedV5Plugin), "plugin.dll");

            Assert.Equal("V5", info.ApiVersion);
            Assert.True(info.IsSingleInstancePlugin);
            Assert.Equal(21005, info.LicenseModuleId);
        }

        [Fact]
        public void PlainInterfaceIsTriedBeforeTheApi()
        {
            var info = PluginTypeMatchers.TryMatchAnyPlugin<INoApiPlugin>(typeof(PlainAndV5Plugin), "plugin.dll");

            Assert.Equal("No", info.ApiVersion);
            Assert.Null(info.LicenseModuleId);
        }

        [Fact]
        public void TypeOfNeitherKindIsNoPlugin()
        {
            Assert.Null(PluginTypeMatchers.TryMatchAnyPlugin<INoApiPlugin>(typeof(object), "plugin.dll"));
        }
    }
}
