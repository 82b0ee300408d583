using System;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using NSubstitute;
using Unity;
using Xunit;
using CustomerDisplayDevice = Brarovo.CashServer.Data.CustomerDisplayDevice;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayTextTask;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The customer display (Agent/CustomerDisplay, internal): the helper picks the terminal's own
    /// display before a register's built-in one, and the processor lays the sums out in the display's
    /// four corners as ICustomerDisplayProcessor promises, sent through the cheque printer bridge.
    /// </summary>
    public class CustomerDisplayTests : IDisposable
    {
        private const string Ns = "Brarovo.CashServer.Agent.CustomerDisplay.";
        private static readonly Assembly Library = typeof(IServiceFactory).Assembly;
        private readonly ICashRegister register = Substitute.For<ICashRegister>();
        private readonly IChequePrinterBridge bridge = Substitute.For<IChequePrinterBridge>();
        private CustomerDisplayTextTask shown;

        static CustomerDisplayTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        public CustomerDisplayTests()
        {
            var currency = Substitute.For<ICurrency>();
            var provider = Substitute.For<ICurrencyProvider>();
            provider.Currency.Returns(currency);
            provider.MoneyPrecision.Returns(2);
            CurrencyHelper.SetCurrencyProviderResolver(() => provider);
            ChequePrinterDriverHelper.TestChequePrinterBridge = bridge;
            bridge.CustomerDisplayText(register, Arg.Do<CustomerDisplayTextTask>(t => shown = t));
        }

        public void Dispose() => ChequePrinterDriverHelper.TestChequePrinterBridge = null;

        [Fact]
        public void TheRegistersDisplayShowsTheTotalOnTopAndTheChangeBelow()
        {
            var processor = Processor(null, register);

            processor.ShowChangeSum(1000m, 50m);

            Assert.Equal(new[] { ChequeLocalResources.BillFooterTotal, 1000m.MoneyToString(), CommonUILocalResources.ChangeColon, 50m.MoneyToString() },
                new[] { shown.TopLeft, shown.TopRight, shown.BottomLeft, shown.BottomRight });
        }

        [Fact]
        public void AnOrderItemShowsTheDishAndItsAmountOnTopAndTheOrderTotalBelow()
        {
            Processor(null, register).ShowOrderItem("Soup", 2m, 300m);

            Assert.Equal(new[] { "Soup", 2m.FormatAmount(), ChequeLocalResources.BillFooterTotal, 300m.MoneyToString() },
                new[] { shown.TopLeft, shown.TopRight, shown.BottomLeft, shown.BottomRight });
        }

        [Theory]
        [InlineData("Welcome\r\nto the cafe", "Welcome", "to the cafe")]
        [InlineData("Welcome", "Welcome", "")]
        [InlineData(null, "", "")]
        public void TheLoginTextsFirstLineGoesOnTopAndItsSecondBelow(string text, string top, string bottom)
        {
            ServiceFactory.Instance.Config.CafeSetup.Instance.LoginScreenCustomerDisplayText.Returns(text);

            Processor(null, register).ShowLoginViewText();

            Assert.Equal(new[] { top, "", bottom, "" }, new[] { shown.TopLeft, shown.TopRight, shown.BottomLeft, shown.BottomRight });
        }

        [Theory]
        [InlineData(true, true, "CustomerDisplayDeviceProcessor")]
        [InlineData(false, true, "CashRegisterCustomerDisplayProcessor")]
        [InlineData(false, false, null)]
        public void TheTerminalsOwnDisplayIsUsedBeforeTheRegistersBuiltInOne(bool device, bool cashRegister, string expected)
        {
            var processor = Processor(device ? (CustomerDisplayDevice)FormatterServices.GetUninitializedObject(typeof(CustomerDisplayDevice)) : null,
                cashRegister ? register : null);

            Assert.Equal(expected, processor?.GetType().Name);
        }

        private static ICustomerDisplayProcessor Processor(CustomerDisplayDevice device, ICashRegister cashRegister)
        {
            var helper = Library.GetType(Ns + "CustomerDisplayDeviceHelper", true);
            helper.GetMethod("InitDisplayProcessor").Invoke(null, new object[] { device, cashRegister });
            return (ICustomerDisplayProcessor)helper.GetProperty("DisplayProcessor").GetValue(null);
        }
    }
}
