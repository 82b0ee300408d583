using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's server enum converters (internal, reached through their types): only the online
    /// search type searches online, a user's cancel is reported as the preview's UserCanceled.
    /// </summary>
    public class V10Preview2ServerEnumConvertersTests
    {
        private static MethodInfo Method(string type, string method) =>
            typeof(SearchMode).Assembly.GetType("IxteMex.Api.V10Preview2.Extensions." + type, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        private static object FromApiSearchType(string name)
        {
            var method = Method("SearchTypeExtensions", "FromApi");
            return method.Invoke(null, new[] { Enum.Parse(method.GetParameters()[0].ParameterType, name) });
        }

        [Fact]
        public void OnlyTheOnlineSearchTypeSearchesOnline()
        {
            Assert.Equal(SearchMode.Online, FromApiSearchType("Online"));
            Assert.Equal(SearchMode.Offline, FromApiSearchType("ByExactWords"));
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
