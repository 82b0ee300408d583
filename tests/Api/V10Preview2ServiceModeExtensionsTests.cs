using System.ComponentModel;
using System.Reflection;
using Brarovo.CashServer.Services.Core;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's service mode converter (internal, reached through its type): the fast food
    /// routine is the preview's Cafe, table service its Restaurant, and any other routine throws.
    /// </summary>
    public class V10Preview2ServiceModeExtensionsTests
    {
        private static object ToApi(CashServerRoutine routine) =>
            typeof(CashServerRoutine).Assembly.GetType("IxteMex.Api.V10Preview2.Extensions.ServiceModeExtensions", true)
                .GetMethod("ToApiServiceMode", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new object[] { routine });

        [Fact]
        public void FastFoodIsCafeAndTableServiceIsRestaurant()
        {
            Assert.Equal("Cafe", ToApi(CashServerRoutine.FastFood).ToString());
            Assert.Equal("Restaurant", ToApi(CashServerRoutine.TableService).ToString());
        }

        [Fact]
        public void OtherRoutineThrows()
        {
            var error = Assert.Throws<TargetInvocationException>(() => ToApi(CashServerRoutine.Delivery));
            Assert.IsType<InvalidEnumArgumentException>(error.InnerException);
        }
    }
}
