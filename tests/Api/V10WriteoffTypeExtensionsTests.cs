using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's write-off type converter (internal, reached through its type): each server flag is
    /// mapped on its own, so a combination keeps both flags.
    /// </summary>
    public class V10WriteoffTypeExtensionsTests
    {
        private static int ToApi(WriteoffType type) =>
            (int)typeof(WriteoffType).Assembly.GetType("IxteMex.Api.V10.Extensions.WriteoffTypeExtensions", true)
                .GetMethod("ToApiWriteoffType", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new object[] { type });

        [Fact]
        public void CombinedFlagsAreMappedEachOnItsOwn()
        {
            Assert.Equal(1 | 4, ToApi(WriteoffType.Cafe | WriteoffType.User));
        }
    }
}
