using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using NSubstitute;
using Unity;
using Xunit;
using AgentMessage = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessage;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using PrintManager = IxteMex.Controllers.Core.PrintManager;
using PrintTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Extended.PrintTextTask;

namespace Brarovo.Tests.Controllers
{
    public class BarcodeProductSearchControllerTests
    {
        static BarcodeProductSearchControllerTests()
        {
            // The price ticket reaches its section, the settings and the agent through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        // A weight price ticket's barcode, as the front prints it, scans back to its product: a short article's and a five-digit one's.
        [Fact]
        public void AWeightPriceTicketsBarcodeScansBackToItsProduct()
        {
            foreach (var article in new[] { "123", "00123" })
            {
                var (isWeight, found, productModel) = PrintAndScan(article);
                Assert.True(isWeight);
                Assert.Same(productModel, found);
            }
        }

        private static (bool, object, IProductModel) PrintAndScan(string article)
        {
            var printerDriver = new TSPxxxDriver();
            printerDriver.InitPrintParams(null, null);
            var printer = Substitute.For<IPrintingDevice>();
            printer.Id.Returns(Guid.NewGuid());
            printer.Driver.Returns(printerDriver);
            var section = Substitute.For<IRestaurantSection>();
            section.HasTable(Arg.Any<ITable>()).Returns(true);
            section.BarcodePrinter.Returns(printer);
            ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IRestaurantSection>().Returns(new[] { section });
            PrintTextTask sent = null;
            ServiceFactory.Instance.Agent.ExecuteTaskAsync(Arg.Do<AgentMessage>(m => sent = m as PrintTextTask))
                .Returns(Task.FromResult<AgentPostResult>(new AgentPrintOkResult { Success = true }));
            var product = Substitute.For<IProduct>();
            product.Num.Returns(article);
            product.IsValidForBarcode.Returns(true);
            product.UseBalanceForSell.Returns(true);

            new PrintManager(null, null, null, null, null).PrintPriceTicket(product, 0.5m);

            // The scanner reads the ticket's barcode text; the controller takes it by its kind, as its BarcodeReceived handler does.
            var scanned = BarcodeHelper.Parse(Regex.Match(sent.Text, "[0-9]{13,}").Value);
            var productModel = Substitute.For<IProductModel>();
            productModel.BaseProduct.Num.Returns(article);
            var type = typeof(PrintManager).Assembly.GetType("IxteMex.Controllers.Barcode.BarcodeProductSearchController", true);
            var controller = FormatterServices.GetUninitializedObject(type);
            type.GetProperty("GetFilteredProducts").SetValue(controller, (Func<IEnumerable<IProductModel>>)(() => new[] { productModel }));
            var types = new[] { scanned.GetType() };
            var isWeight = (bool)type.GetMethod("IsWeightBarcode", BindingFlags.Static | BindingFlags.NonPublic, null, types, null).Invoke(null, new object[] { scanned });
            var found = type.GetMethod("GetOneProductByBarcode", BindingFlags.Instance | BindingFlags.NonPublic, null, types, null).Invoke(controller, new object[] { scanned });
            return (isWeight, found, productModel);
        }
    }
}
