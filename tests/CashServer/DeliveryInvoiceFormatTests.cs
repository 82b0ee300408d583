using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;
using RmsDeliveryInvoiceFormat = Brarovo.Data.DeliveryInvoiceFormat;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A delivery invoice prints on A4 as the cash server's own setting says; only its Default
    /// leaves the choice to the office's format.
    /// </summary>
    public class DeliveryInvoiceFormatTests
    {
        static DeliveryInvoiceFormatTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void TheLocalSettingDecidesAndDefaultFollowsTheOffice()
        {
#pragma warning disable 618
            var config = ServiceFactory.Instance.Config;
#pragma warning restore 618
            config.DeliveryInvoiceFormat.Returns(DeliveryInvoiceFormat.Roll);
            Assert.False(RmsDeliveryInvoiceFormat.A4.ShouldPrintA4DeliveryInvoice());

            config.DeliveryInvoiceFormat.Returns(DeliveryInvoiceFormat.Default);
            Assert.True(RmsDeliveryInvoiceFormat.A4.ShouldPrintA4DeliveryInvoice());
            Assert.False(RmsDeliveryInvoiceFormat.ROLL.ShouldPrintA4DeliveryInvoice());
        }
    }
}
