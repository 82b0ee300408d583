using Brarovo.Data;
using Brarovo.Framework.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// The registry names each type as the server does: a primitive by its Java class, a data class
    /// by its DataClass name, and a name leads back to its type.
    /// </summary>
    public class EntitiesRegistryTests
    {
        [Fact]
        public void TypesAndServerNamesRoundTrip()
        {
            EntitiesRegistry.RegisterClasses();

            Assert.Equal("java.lang.Integer", EntitiesRegistryBase.GetClassName(typeof(int)));
            Assert.Equal(typeof(sbyte), EntitiesRegistryBase.GetType("java.lang.Byte"));
            Assert.Equal("ZebraEplDriver", EntitiesRegistryBase.GetClassName(typeof(ZebraEplDriver)));
            Assert.Equal(typeof(LuckyTicketDriver), EntitiesRegistryBase.GetType("LuckyTicketDriver"));
        }
    }
}
