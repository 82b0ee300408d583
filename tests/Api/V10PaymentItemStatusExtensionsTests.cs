using System;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's payment item status converter (internal, reached through its type): an editable (New)
    /// item is ready for pay to a plug-in, and a state with no plug-in state throws.
    /// </summary>
    public class V10PaymentItemStatusExtensionsTests
    {
        private static object ToApi(PaymentItemStatus status) =>
            typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V10.Extensions.PaymentItemStatusExtensions", true)
                .GetMethod("ToApiPaymentStatus", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new object[] { status });

        [Fact]
        public void NewItemIsReadyForPay()
        {
            Assert.Equal("ReadyForPay", ToApi(PaymentItemStatus.New).ToString());
        }

        [Fact]
        public void UnmappedStateThrows()
        {
            var error = Assert.Throws<TargetInvocationException>(() => ToApi(PaymentItemStatus.Failed));
            Assert.IsType<ArgumentOutOfRangeException>(error.InnerException);
        }
    }
}
