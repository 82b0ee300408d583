using Brarovo.CashServer.Data;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A shift's pay-out of a zero or negative sum does nothing and reports success: no register
    /// operation is started (the services, absent here, are not reached).
    /// </summary>
    public class CafeSessionPayOutTests
    {
        [Fact]
        public void PayOutOfNoPositiveSumSucceedsWithoutReachingTheRegister()
        {
            Brarovo.Data.EntitiesRegistry.RegisterClasses();
            var session = new CafeSession();
            Assert.True(session.DoPayOut(null, null, null, 0m, null, null, null).Success);
            Assert.True(session.DoPayOut(null, null, null, -5m, null, null, null).Success);
        }
    }
}
