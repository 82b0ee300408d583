using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using NSubstitute;
using Unity;
using Xunit;
using CashRegisterResult = Brarovo.Data.CashRegisterResult;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// CashRegisterService (internal, built by reflection): pay-ins and pay-outs go to the register
    /// through the cheque printer bridge, one at a time, only on the register the cash session
    /// was opened on.
    /// </summary>
    public class CashRegisterServiceTests : IDisposable
    {
        private readonly ICashRegister register = Substitute.For<ICashRegister>();
        private readonly IChequePrinterBridge bridge = Substitute.For<IChequePrinterBridge>();
        private readonly ICafeSessionService cafeSessions = Substitute.For<ICafeSessionService>();
        private readonly ILongRunningOperationBuilder builder = Substitute.For<ILongRunningOperationBuilder>();
        private readonly IUser cashier = Substitute.For<IUser>();
        private readonly ICashRegisterService service;

        static CashRegisterServiceTests()
        {
            Brarovo.Data.EntitiesRegistry.RegisterClasses();
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        public CashRegisterServiceTests()
        {
            ChequePrinterDriverHelper.TestChequePrinterBridge = bridge;
            register.Id.Returns(Guid.NewGuid());
            register.Driver.Returns((AgentDriver)null);
            ServiceFactory.Instance.Config.CashServerConfig.CheckDuplicatePrint.Returns(false);
            ServiceFactory.Instance.Devices.BeforePayOut(register, 0, 0, false, null, null).ReturnsForAnyArgs(ci => ci.ArgAt<decimal>(2));
            builder.Operation.Status.Returns(OperationStatus.New);
            var operations = Substitute.For<ILongRunningOperationsHelper>();
            operations.TryGetBuilder(null).ReturnsForAnyArgs((ILongRunningOperationBuilder)null);
            var provider = Substitute.For<IServiceProvider>();
            provider.GetService(typeof(IServiceFactory)).Returns(ServiceFactory.Instance);
            var ctor = typeof(IServiceFactory).Assembly.GetType("Brarovo.CashServer.Services.CashRegisterService", true).GetConstructors().Single();
            service = (ICashRegisterService)ctor.Invoke(ctor.GetParameters().Select(p =>
                p.ParameterType == typeof(IServiceProvider) ? provider
                : p.ParameterType == typeof(ICafeSessionService) ? cafeSessions
                : p.ParameterType == typeof(ILongRunningOperationsHelper) ? operations
                : Substitute.For(new[] { p.ParameterType }, new object[0])).ToArray());
        }

        public void Dispose() => ChequePrinterDriverHelper.TestChequePrinterBridge = null;

        [Fact]
        public void APayInGoesToTheRegisterWithTheSumTheDeviceHookSetAndTheRegistersResultComesBack()
        {
            var virtualDriver = Substitute.For<AgentDriver>();
            virtualDriver.DriverType.Returns(AgentDriverType.Virtual);
            register.Driver.Returns(virtualDriver);
            ServiceFactory.Instance.Devices.When(d =>
            {
                var any = Arg.Any<decimal>();
                d.BeforePayIn(register, ref any, Arg.Any<bool>(), Arg.Any<IUser>(), Arg.Any<Action<string>>());
            }).Do(ci => ci[1] = 80m);
            var printed = new CashRegisterResult { Success = true };
            var sentSum = 0m;
            bridge.DoPayIn(register, Arg.Do<PayInTask>(t => sentSum = t.Sum), cashier, Arg.Any<Action<string>>()).Returns(printed);
            var task = new PayInTask(register.Id, 100m, cashier);

            var result = service.DoPayIn(register, cashier, builder, task, null, out var actualSum);

            Assert.Same(printed, result);
            Assert.Equal(new[] { 80m, 80m, 100m }, new[] { sentSum, actualSum, task.Sum });
            ServiceFactory.Instance.Devices.Received().AfterPayIn(register, 80m, printed, Arg.Any<Action<string>>());
        }

        /// <summary>The session was opened on register "A1"; the serial the register stores wins over the one the device reports.</summary>
        [Theory]
        [InlineData(null, "A1", null)]
        [InlineData("B2", "A1", "mismatch")]
        [InlineData(null, "B2", "mismatch")]
        [InlineData(null, null, "unknown")]
        public void APayOutIsRefusedBeforePrintingOnAnotherRegisterThanTheSessions(string storedSerial, string deviceSerial, string error)
        {
            cafeSessions[register].CashRegisterSerial.Returns("A1");
            register.SerialNumber.Returns(storedSerial);
            bridge.GetCashRegisterData(register).Returns(new CashRegisterResult { Success = true, HaveSerial = deviceSerial != null, SerialNumber = deviceSerial });

            var result = service.DoPayOut(register, cashier, builder, new PayOutTask(register.Id, 100m, cashier), null, out _);

            if (error == null)
            {
                bridge.Received().DoPayOut(register, Arg.Is<PayOutTask>(t => t.Sum == 100m), cashier, Arg.Any<Action<string>>());
                return;
            }
            Assert.False(result.Success);
            Assert.Equal(error == "mismatch" ? CashServerLocalResources.ErrorSerialNumber : CashServerLocalResources.ErrorUnknownSerialNumber, result.Message);
            bridge.DidNotReceiveWithAnyArgs().DoPayOut(null, null, null, null);
        }

        [Fact]
        public void APayOutIsNotPrintedWhenTheRegisterCannotBeReadAndTheDriversReasonComesBack()
        {
            bridge.GetCashRegisterData(register).Returns(AgentErrorResult.Create("No paper"));

            var result = service.DoPayOut(register, cashier, builder, new PayOutTask(register.Id, 100m, cashier), null, out _);

            Assert.Equal((false, "No paper"), (result.Success, result.Message));
            bridge.DidNotReceiveWithAnyArgs().DoPayOut(null, null, null, null);
        }

        [Fact]
        public void ADeviceHookRefusingThePayOutGivesAnErrorResultWithItsMessage()
        {
            ServiceFactory.Instance.Devices.BeforePayOut(register, 100m, 100m, false, cashier, null).Returns(_ => throw new BrarovoException("Drawer is locked"));

            var result = service.DoPayOut(register, cashier, builder, new PayOutTask(register.Id, 100m, cashier), null, out var actualSum);

            Assert.Equal((false, "Drawer is locked", 100m), (result.Success, result.Message, actualSum));
            bridge.DidNotReceiveWithAnyArgs().DoPayOut(null, null, null, null);
        }

        /// <summary>On a register with OFD support a card payment whose type has no payment method counts as non-cash.</summary>
        [Fact]
        public void ACardPaymentWithoutAPaymentMethodCountsInTheCardSumOnAnOfdRegister()
        {
            var payment = Substitute.For<IOrderPaymentCloseParameters>();
            payment.PaymentType.PrintCheque.Returns(true);
            payment.TransactionType.Returns(TransactionType.CARD);
            payment.PaymentMethod.Returns((IPaymentMethod)null);
            payment.Sum.Returns(100m);

            Assert.Equal(100m, service.GetCardPaymentSum(new[] { payment }, true));
        }
    }
}
