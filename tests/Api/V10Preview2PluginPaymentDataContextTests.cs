using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's payment data context (internal, reached through its type): a plug-in's custom data
    /// goes onto the payment item, and once the context is disposed it refuses every call.
    /// </summary>
    public class V10Preview2PluginPaymentDataContextTests
    {
        [Fact]
        public void CustomDataReachesTheItemUntilTheContextIsDisposed()
        {
            var item = Substitute.For<IExternalPaymentItem>();
            var type = typeof(IExternalPaymentItem).Assembly.GetType("IxteMex.Api.V10Preview2.Payment.PluginPaymentDataContext", true);
            var context = Activator.CreateInstance(type, item);
            var setCustomData = type.GetMethod("SetCustomData");

            setCustomData.Invoke(context, new object[] { "slip 42" });
            Assert.Equal("slip 42", item.CustomData);

            type.GetMethod("Dispose").Invoke(context, null);
            var e = Assert.Throws<TargetInvocationException>(() => setCustomData.Invoke(context, new object[] { "slip 43" }));
            Assert.IsType<ObjectDisposedException>(e.InnerException);
            Assert.Equal("slip 42", item.CustomData);
        }
    }
}
