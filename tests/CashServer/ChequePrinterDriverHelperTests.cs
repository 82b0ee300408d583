using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;
using CashRegisterResult = Brarovo.Data.CashRegisterResult;
using ChequeCardPayment = Brarovo.Data.ChequeCardPayment;
using ChequeSale = Brarovo.Data.ChequeSale;
using FrontChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// ChequePrinterDriverHelper: a cheque goes to the register's bridge with the extensions' texts
    /// laid out before and after it, and VAT totals the register did not report are taken from the
    /// sales; an order's electronic invoice number is found, or asked for, by the order's split rules.
    /// </summary>
    public class ChequePrinterDriverHelperTests : IDisposable
    {
        private readonly ICashRegister register = Substitute.For<ICashRegister>();
        private readonly IChequePrinterBridge bridge = Substitute.For<IChequePrinterBridge>();
        private FrontChequeTask sent;

        static ChequePrinterDriverHelperTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        public ChequePrinterDriverHelperTests()
        {
            ChequePrinterDriverHelper.TestChequePrinterBridge = bridge;
            register.Id.Returns(Guid.NewGuid());
            var driver = new ShtrihFRFDriver();
            driver.InitPrintParams(null, null);
            register.Driver.Returns(driver);
        }

        public void Dispose() => ChequePrinterDriverHelper.TestChequePrinterBridge = null;

        [Fact]
        public void AChequeGoesToTheRegisterWithEachExtensionsTextOnItsOwnSide()
        {
            Print(new CashRegisterResult { Success = true }, false, new CashRegisterChequeExtensions(
                new[] { new XElement("f0", "Welcome") },
                new[] { null, new XElement("doc", new XElement("f0", "Thank you")) }));

            Assert.Contains("Welcome", sent.TextBeforeChequeString);
            Assert.DoesNotContain("Thank you", sent.TextBeforeChequeString);
            Assert.Contains("Thank you", sent.TextAfterChequeString);
            Assert.DoesNotContain("Welcome", sent.TextAfterChequeString);
        }

        [Theory]
        [InlineData(false, 20)]
        [InlineData(true, -20)]
        public void VatTotalsTheRegisterDidNotReportAreTakenFromTheSalesSignedByStorno(bool storno, int vat)
        {
            var result = (CashRegisterResult)Print(new CashRegisterResult { Success = true }, storno, new CashRegisterChequeExtensions());

            Assert.True(result.HaveChequeVatTotalizers);
            Assert.Equal((decimal)vat, Assert.Single(result.ChequeVatTotalizers).TaxAmount);
        }

        [Fact]
        public void VatTotalsTheRegisterReportedAreKept()
        {
            var reported = new CashRegisterResult { Success = true, HaveChequeVatTotalizers = true };
            reported.ChequeVatTotalizers.Add(new CashRegisterVatData { TaxAmount = 19m });

            var result = (CashRegisterResult)Print(reported, false, new CashRegisterChequeExtensions());

            Assert.Equal(19m, Assert.Single(result.ChequeVatTotalizers).TaxAmount);
        }

        /// <summary>
        /// paramsNumber: null for no invoice parameters, "" for parameters still without a number.
        /// Only parameters without a number make the caller create one (false).
        /// </summary>
        [Theory]
        [InlineData(false, PaymentSplitMode.WholeOrder, "INV-1", null, true, null)]
        [InlineData(true, PaymentSplitMode.WholeOrder, "INV-1", "", true, "INV-1")]
        [InlineData(true, PaymentSplitMode.WholeOrder, null, "INV-2", true, "INV-2")]
        [InlineData(true, PaymentSplitMode.WholeOrder, null, "", false, null)]
        [InlineData(true, PaymentSplitMode.SplitByDish, "INV-1", null, true, null)]
        public void AnOrdersInvoiceNumberIsTakenFromWhatItHoldsOrLeftToBeCreated(
            bool module, PaymentSplitMode mode, string infoNumber, string paramsNumber, bool found, string number)
        {
            var order = Order(module, mode);
            order.VatInvoiceInfo.Returns(infoNumber == null ? null : Info(infoNumber));
            var parameters = paramsNumber == null ? null
                : paramsNumber == "" ? new VatInvoiceParameters(order, Guid.NewGuid(), "1", false, "FR", true, false, null)
                : new VatInvoiceParameters(order, Guid.NewGuid(), "1", paramsNumber, DateTime.Now, false, "FR", true);
            order.VatInvoiceParameters.Returns(parameters);

            var result = ChequePrinterDriverHelper.TryGetEInvoiceNumber(order, out var outParameters, out var eInvoiceNumber);

            Assert.Equal((found, number), (result, eInvoiceNumber));
            if (!found)
                Assert.Same(parameters, outParameters);
        }

        [Theory]
        [InlineData(PaymentSplitMode.ByGuests, true, 1)]
        [InlineData(PaymentSplitMode.WholeOrder, false, 1)]
        [InlineData(PaymentSplitMode.ByGuests, false, 2)]
        public void InvoiceDataThatDoesNotFitTheOrdersSplitIsRefused(PaymentSplitMode mode, bool wholeOrderInfo, int paymentInfos)
        {
            var order = Order(true, mode);
            order.VatInvoiceInfo.Returns(wholeOrderInfo ? Info("INV-1") : null);
            var perPayment = new Dictionary<Guid, OrderVatInvoiceInfo>();
            for (var i = 0; i < paymentInfos && !wholeOrderInfo; i++)
                perPayment.Add(Guid.NewGuid(), Info("INV-" + i));
            order.DetailedVatInvoiceInfo.Returns(perPayment);

            Assert.ThrowsAny<Exception>(() => ChequePrinterDriverHelper.TryGetEInvoiceNumber(order, out _, out _));
        }

        [Fact]
        public void ASplitOrdersNumberFromTheBulgarianModuleGoesIntoItsPaymentsInvoiceParameters()
        {
            Order(true, PaymentSplitMode.SplitByDish);
            ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment.Returns(true);
            var order = Substitute.For<IBaseOrderEntity>();
            order.Id.Returns(Guid.NewGuid());
            order.Number.Returns(7);
            order.PaymentSplitMode.Returns(PaymentSplitMode.SplitByDish);
            order.DetailedVatInvoiceInfo.Returns((IDictionary<Guid, OrderVatInvoiceInfo>)null);
            var parameters = new VatInvoiceParameters(order, Guid.NewGuid(), "1", false, "FR", true, false, null);
            var perPayment = new Dictionary<Guid, VatInvoiceParameters> { { Guid.NewGuid(), parameters } };
            order.DetailedVatInvoiceParameters.Returns(perPayment);
            var builder = Substitute.For<IBaseOrderBuilder>();
            builder.PaymentSplitMode.Returns(PaymentSplitMode.SplitByDish);
            builder.DetailedVatInvoiceParameters.Returns(new Dictionary<Guid, VatInvoiceParameters>(perPayment));
            order.CreateBuilder().Returns(builder);
            ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(order.Id).Returns(order);
            ServiceFactory.Instance.VatInvoice.GetDocumentNumberAndTimeWithInvoiceNumberTemplate(7, Arg.Any<Brarovo.CashServer.Services.Data.ICafeSession>(), Arg.Any<DateTime>()).Returns("B-{invoiceNumber}");
            ServiceFactory.Instance.ApiExtensions.Notifications.OnGetEInvoiceNumber(order.Id, null).Returns(new[] { new GetEInvoiceNumberResult("42", true, null) });
            IBaseOrderEntity saved = order;

            var number = ChequePrinterDriverHelper.GetOrCreateEInvoiceNumberAndUpdateOrder(register, Substitute.For<ILockedObjectsToken>(), ref saved, out _, Substitute.For<log4net.ILog>());

            Assert.Equal(("B-42", "B-42"), (number, parameters.Number));
        }

        private static OrderVatInvoiceInfo Info(string number) => new OrderVatInvoiceInfo(Guid.NewGuid(), Guid.NewGuid(), number, DateTime.Now, true);

        private static IBaseOrder Order(bool module, PaymentSplitMode mode)
        {
            ServiceFactory.Instance.License.IsBulgarianModuleActive(21071101).Returns(module);
            ServiceFactory.Instance.License.IsModulePresent(21057109).Returns(false);
            ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment.Returns(false);
            var order = Substitute.For<IBaseOrder>();
            order.PaymentSplitMode.Returns(mode);
            order.DetailedVatInvoiceInfo.Returns((IDictionary<Guid, OrderVatInvoiceInfo>)null);
            order.DetailedVatInvoiceParameters.Returns((IDictionary<Guid, VatInvoiceParameters>)null);
            return order;
        }

        private AgentPostResult Print(AgentPostResult registerResult, bool storno, CashRegisterChequeExtensions extensions)
        {
            bridge.DoCheque(register, Arg.Do<FrontChequeTask>(t => sent = t), extensions, null, null, null, null, null).Returns(registerResult);
            var task = new Cheque { Storno = storno, Sales = new List<ChequeSale> { new ChequeSale("Dish", 120, 1, 0, 20, null, null, 120) } };
            return register.DoCheque(task, null, extensions, null, null, null, null);
        }

        private sealed class Cheque : FrontChequeTask
        {
            public Cheque()
            {
                typeof(FrontChequeTask).GetField("cardPayments", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, new List<ChequeCardPayment>());
            }
        }
    }
}
