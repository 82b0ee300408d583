using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// A payment plug-in's data is stored with the payment item only up to 5000 characters, and not
    /// at all once the host has disposed the context.
    /// </summary>
    public class PluginPaymentDataContextTests
    {
        [Fact]
        public void RollbackDataOverTheLimitIsRejectedAndTheStoredValueKept()
        {
            var item = Substitute.For<IExternalPaymentItem>();
            item.RollbackData = "kept";
            var context = new PluginPaymentDataContext(item);

            context.SetRollbackData(new string('x', 5000));
            Assert.Equal(5000, item.RollbackData.Length);

            Assert.Throws<ArgumentException>(() => context.SetRollbackData(new string('x', 5001)));
            Assert.Equal(5000, item.RollbackData.Length);
        }

        [Fact]
        public void DisposedContextRefusesData()
        {
            var item = Substitute.For<IExternalPaymentItem>();
            var context = new PluginPaymentDataContext(item);
            context.Dispose();

            Assert.Throws<ObjectDisposedException>(() => context.SetCustomData("data"));
        }
    }
}
