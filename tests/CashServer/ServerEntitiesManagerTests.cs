using System.Reflection;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server's server entities (internal, reached through its type): a contract the cash
    /// server asks for by interface resolves to its stored class.
    /// </summary>
    public class ServerEntitiesManagerTests
    {
        [Fact]
        public void TheCorporationContractResolvesToItsStoredClass()
        {
            var manager = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.EntitiesManager+ServerEntitiesManager", true);
            RuntimeHelpers.RunClassConstructor(manager.TypeHandle);
            var resolve = manager.BaseType.GetMethod("GetEntityType", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.Equal(typeof(Corporation), resolve.Invoke(null, new object[] { typeof(ICorporation) }));
        }
    }
}
