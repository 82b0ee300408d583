using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's reserve converter (internal, reached through its type): a reserve whose guests sit is
    /// Arrived to a plug-in, and a plug-in's "no table" cancel reason is the server's no seating available.
    /// </summary>
    public class V6ReserveStatusExtensionsTests
    {
        private static readonly Type Extensions =
            typeof(ReserveStatus).Assembly.GetType("IxteMex.Api.V6.Extensions.ReserveStatusExtensions", true);

        [Fact]
        public void EatingReserveIsArrived()
        {
            var api = Extensions.GetMethod("ToApiReserveStatus", BindingFlags.Static | BindingFlags.Public)
                .Invoke(null, new object[] { ReserveStatus.Eating });

            Assert.Equal("Arrived", api.ToString());
        }

        [Fact]
        public void NoTableReasonCancelsForNoSeatingAvailable()
        {
            var method = Extensions.GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Single(m => m.Name == "ConvertCancelCause");
            var reason = Enum.Parse(method.GetParameters()[0].ParameterType, "NoTable");

            Assert.Equal(ReserveCancelCause.NoSeatingAvailable, method.Invoke(null, new[] { reason }));
        }
    }
}
