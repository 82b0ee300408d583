using System.Reflection;
using Brarovo.CashServer.Services;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's kitchen status converter (internal, reached through its type): a completed kitchen item
    /// reaches a plug-in as SERVED.
    /// </summary>
    public class V7CookingScenarioExtensionsTests
    {
        [Fact]
        public void CompletedItemIsServed()
        {
            var method = typeof(KitchenProductCookingStatus).Assembly.GetType("IxteMex.Api.V7.Extensions.CookingScenarioExtensions", true)
                .GetMethod("ToApi", BindingFlags.Static | BindingFlags.Public);
            Assert.Equal("SERVED", method.Invoke(null, new object[] { KitchenProductCookingStatus.Completed }).ToString());
        }
    }
}
