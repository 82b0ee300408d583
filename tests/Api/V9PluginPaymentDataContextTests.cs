using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's payment data context (internal, reached through its type): a payment plug-in's custom data is
    /// stored with the payment item only up to 5000 characters.
    /// </summary>
    public class V9PluginPaymentDataContextTests
    {
        [Fact]
        public void CustomDataOverTheLimitIsRefusedAndTheStoredValueKept()
        {
            var item = Substitute.For<IExternalPaymentItem>();
            var type = typeof(IExternalPaymentItem).Assembly.GetType("IxteMex.Api.V9.Payment.PluginPaymentDataContext", true);
            var context = Activator.CreateInstance(type, item);
            var setCustomData = type.GetMethod("SetCustomData");

            setCustomData.Invoke(context, new object[] { new string('x', 5000) });
            Assert.Equal(5000, item.CustomData.Length);

            var e = Assert.Throws<TargetInvocationException>(() => setCustomData.Invoke(context, new object[] { new string('x', 5001) }));
            Assert.IsType<ArgumentOutOfRangeException>(e.InnerException);
            Assert.Equal(5000, item.CustomData.Length);
        }
    }
}
