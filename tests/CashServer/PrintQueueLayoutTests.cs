using System;
using System.Xml.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    public class PrintQueueLayoutTests
    {
        static PrintQueueLayoutTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void BarcodesQrCodesCutsAndPulsesStayInPlaceBetweenTheTextLines()
        {
            var driver = new TSPxxxDriver();
            driver.InitPrintParams(null, null);
            var printer = Substitute.For<IAgentDevice>();
            printer.Id.Returns(Guid.NewGuid());
            printer.Driver.Returns(driver);
            var document = new XElement("doc",
                new XElement("f0", "Total 100.00"),
                new XElement("barcode", new XAttribute("hri", "true"), new XAttribute("align", "center"), "4600000000008"),
                new XElement("f0", "Thanks"),
                new XElement("qrcode", new XAttribute("size", "small"), "t=20240101T1200&s=100.00"),
                new XElement("pagecut"),
                new XElement("pulse"));

            var formatted = new PrintQueue(printer).FormatDocument(document);

            Assert.Equal("<doc><f0>Total 100.00</f0><barcode hri=\"true\" align=\"center\">4600000000008</barcode><f0>Thanks</f0>"
                + "<qrcode size=\"small\">t=20240101T1200&amp;s=100.00</qrcode><pagecut></pagecut><pulse></pulse></doc>",
                formatted.ToString(SaveOptions.DisableFormatting));
        }
    }
}
