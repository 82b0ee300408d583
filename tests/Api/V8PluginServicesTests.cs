extern alias IxteMexApiV8;
using System;
using System.Linq;
using System.Xml.Linq;
using IxteMex.Api.Common;
using Xunit;
using BillCheque = IxteMexApiV8::IxteMex.Api.Data.Cheques.BillCheque;
using INotificationService = IxteMexApiV8::IxteMex.Api.INotificationService;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V8's services as a V8 plug-in gets them from the host (015 Common/ServiceProviderFactory)
    /// and calls them.
    /// </summary>
    public class V8PluginServicesTests
    {
        [Fact]
        public void BillChequeExtensionOfSubscribedPluginReachesTheHost()
        {
            var notifications = (INotificationService)ServiceProviderFactory.CreateInnerPluginsServiceProvider("V8Plugin", "1.0")
                .GetService(typeof(INotificationService));
            var orderId = Guid.NewGuid();

            using (notifications.BillChequePrinting.Subscribe(id => new BillCheque { AfterFooter = new XElement("order", id) }))
            {
                var extensions = ServiceProviderFactory.Extensions.Notifications.OnBillChequePrinting(orderId);

                Assert.Single(extensions, e => e.AfterFooter?.Value == orderId.ToString());
            }
            Assert.DoesNotContain(ServiceProviderFactory.Extensions.Notifications.OnBillChequePrinting(orderId), e => e.AfterFooter?.Value == orderId.ToString());
        }

        [Fact]
        public void PluginThatFailsOnceIsNotCalledAgain()
        {
            var notifications = (INotificationService)ServiceProviderFactory.CreateInnerPluginsServiceProvider("V8Plugin", "1.0")
                .GetService(typeof(INotificationService));
            var orderId = Guid.NewGuid();
            var calls = 0;

            using (notifications.BillChequePrinting.Subscribe(id =>
            {
                if (id != orderId)
                    return null;
                calls++;
                throw new InvalidOperationException();
            }))
            {
                ServiceProviderFactory.Extensions.Notifications.OnBillChequePrinting(orderId);
                ServiceProviderFactory.Extensions.Notifications.OnBillChequePrinting(orderId);
            }

            Assert.Equal(1, calls);
        }
    }
}
