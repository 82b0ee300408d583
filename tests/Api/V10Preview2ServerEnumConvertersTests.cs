using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's server enum converters (internal, reached through their types): ride statuses map to
    /// the same-named API status and back, the online search type is the server's online search, a user's cancel is reported as the preview's
    /// UserCanceled.
    /// </summary>
    public class V10Preview2ServerEnumConvertersTests
    {
        private static MethodInfo Method(string type, string method) =>
            typeof(SearchMode).Assembly.GetType("IxteMex.Api.V10Preview2.Extensions." + type, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        [Fact]
        public void RideStatusMapsToTheSameNamedApiStatusAndBack()
        {
            var api = Method("RideStatusExtensions", "ToApiRideStatus").Invoke(null, new object[] { RideStatus.None });
            Assert.Equal("None", api.ToString());
            Assert.Equal(RideStatus.None, Method("RideStatusExtensions", "ToCashServerRideStatus").Invoke(null, new[] { api }));
        }

        [Fact]
        public void OnlySearchTypeOnlineSearchesOnline()
        {
            var fromApi = Method("SearchTypeExtensions", "FromApi");
            var searchType = fromApi.GetParameters()[0].ParameterType;
            Assert.Equal(SearchMode.Online, fromApi.Invoke(null, new[] { Enum.Parse(searchType, "Online") }));
            Assert.Equal(SearchMode.Offline, fromApi.Invoke(null, new[] { Enum.Parse(searchType, "ByExactWords") }));
        }

        [Fact]
        public void UserCancelIsReportedAsUserCanceled()
        {
            var reason = Method("RemotePaymentStateExtensions", "ToPaymentActionFailedExceptionReason")
                .Invoke(null, new object[] { RemotePaymentState.CanceledByUser });
            Assert.Equal("UserCanceled", reason.ToString());
        }
    }
}
