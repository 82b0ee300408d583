using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's payment status converter (internal, reached through its type): an aborted payment
    /// counts as new, so a V9 plug-in sees it ready to be paid again, not as an error.
    /// </summary>
    public class V9PaymentItemStatusExtensionsTests
    {
        private static string ToApi(PaymentItemStatus status) =>
            typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V9.Extensions.PaymentItemStatusExtensions", true)
                .GetMethod("ToApiPaymentStatus", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new object[] { status }).ToString();

        [Fact]
        public void AbortedPaymentIsNewAndErrorIsError()
        {
            Assert.Equal("New", ToApi(PaymentItemStatus.PaymentAborted));
            Assert.Equal("Error", ToApi(PaymentItemStatus.ErrorType));
        }
    }
}
