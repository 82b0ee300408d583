using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.OperationVerifier;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using log4net;
using NSubstitute;
using Unity;
using Xunit;
using AgentPostResult = Brarovo.Data.AgentPostResult;
using CashRegisterResult = Brarovo.Data.CashRegisterResult;
using ChequeCardPayment = Brarovo.Data.ChequeCardPayment;
using ChequeSale = Brarovo.Data.ChequeSale;
using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;
using FrontChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The duplicate-print verifiers (internal, reached by reflection): a retried fiscal operation is
    /// judged by the register's state before and after it, through the cheque printer bridge.
    /// </summary>
    public class OperationVerifierTests : IDisposable
    {
        private const string Ns = "Brarovo.CashServer.Services.OperationVerifier.";
        private static readonly Assembly Library = typeof(IServiceFactory).Assembly;
        private readonly ICashRegister register = Substitute.For<ICashRegister>();
        private readonly IChequePrinterBridge bridge = Substitute.For<IChequePrinterBridge>();
        private readonly ILongRunningOperationBuilder builder = Substitute.For<ILongRunningOperationBuilder>();
        private readonly ILongRunningOperationsHelper operations = Substitute.For<ILongRunningOperationsHelper>();

        static OperationVerifierTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        public OperationVerifierTests()
        {
            var currency = Substitute.For<ICurrencyProvider>();
            currency.Currency.Returns(Substitute.For<ICurrency>());
            CurrencyHelper.SetCurrencyProviderResolver(() => currency);
            ChequePrinterDriverHelper.TestChequePrinterBridge = bridge;
            register.Driver.Returns((AgentDriver)null);
            operations.TryGetBuilder(null).ReturnsForAnyArgs((ILongRunningOperationBuilder)null);
            builder.SetStatus(Arg.Any<OperationStatus>()).Returns(builder);
            builder.SetResponseData(Arg.Any<AgentPostResult>()).Returns(builder);
            builder.SetDefaultVerifierData(Arg.Any<IVerifierData>()).Returns(builder);
        }

        public void Dispose() => ChequePrinterDriverHelper.TestChequePrinterBridge = null;

        [Theory]
        [InlineData(41, SessionState.Open, 42, true)]
        [InlineData(41, SessionState.Open, 41, false)]
        [InlineData(41, SessionState.Closed, 42, false)] // the session's opening takes a number too
        [InlineData(41, SessionState.Closed, 43, true)]
        public void DocumentNumberVerifierTakesAChequeAsPrintedOnlyWhenTheFiscalNumberMoved(
            int numberBefore, SessionState sessionBefore, int numberAfter, bool printed)
        {
            bridge.GetCashRegisterData(register).Returns(new CashRegisterResult { Success = true });
            bridge.GetCashRegisterStatus(register, Arg.Any<GetCashRegisterStatusTask>(), true).Returns(new CashRegisterStatus
            {
                Success = true, HaveOfdDocumentNumber = true, OfdDocumentNumber = numberAfter,
                HaveSessionStatus = true, SessionStatus = (int)SessionState.Open
            });
            Operation(new DocumentNumberVerifierState { FnDocumentNumber = numberBefore, FnSessionStatus = (int)sessionBefore }, NewCheque(false),
                new CashRegisterResult { Success = true });

            var result = Verifier("DocumentNumberVerifier", true).GetOperationResult(null, builder);

            Assert.Equal(printed, result.Success);
            if (!printed)
                Assert.Equal(IxteMex.Localization.Resources.CashServerLocalResources.FnDocumentNumberNotChanged, result.Message);
            builder.Received().SetStatus(OperationStatus.Completed);
        }

        /// <summary>
        /// A cheque of 950 paid with 1000 in cash (change 50) adds 950 to the drawer and the revenue;
        /// a storno takes them away.
        /// </summary>
        [Theory]
        [InlineData(false, 1050, 1450, true)]
        [InlineData(false, 100, 500, false)]
        [InlineData(true, -850, -450, true)]
        public void IncomeSumVerifierComparesTheTotalsWithWhatTheChequeMoves(bool storno, int cashAfter, int incomeAfter, bool printed)
        {
            var after = new CashRegisterResult { Success = true, HaveCashSum = true, CashSum = cashAfter, HaveTotalIncomeSum = true, TotalIncomeSum = incomeAfter };
            Operation(new IncomeSumVerifierState { CashSumBefore = 100, TotalIncomeSum = 500 }, NewCheque(storno), after);

            var result = Verifier("IncomeSumVerifier").GetOperationResult(null, builder);

            Assert.Equal(printed, result.Success);
            builder.Received().SetStatus(OperationStatus.Completed);
        }

        [Fact]
        public void ACompletedOperationWithASuccessfulResponseIsReplayedWithoutPrintingAgain()
        {
            var stored = new CashRegisterResult { Success = true };
            Operation(null, NewCheque(false), stored);
            builder.Operation.Status.Returns(OperationStatus.Completed);
            var printed = 0;

            var result = Verifier("DefaultOperationVerifier").DoCashRegisterAction(() => { printed++; return stored; }, builder, null, false, null, null);

            Assert.Same(stored, result);
            Assert.Equal(0, printed);
        }

        [Theory]
        [InlineData(true, true, false, "DocumentNumberVerifier")]
        [InlineData(true, false, true, "DocumentNumberVerifier")]
        [InlineData(true, false, false, "IncomeSumVerifier")]
        [InlineData(false, true, false, "DefaultOperationVerifier")]
        public void CreateVerifierPicksTheCheckTheRegisterCanAnswer(bool checkDuplicates, bool ofd, bool webkassa, string expected)
        {
            ServiceFactory.Instance.Config.CashServerConfig.CheckDuplicatePrint.Returns(checkDuplicates);
            register.IsOfdSupported.Returns(ofd);
            register.IsOfdVersionWebkassa.Returns(webkassa);

            var verifier = Library.GetType(Ns + "CashRegisterOperationVerifier", true)
                .GetMethod("CreateVerifier", BindingFlags.Public | BindingFlags.Static)
                .Invoke(null, new object[] { register, null, builder, Substitute.For<ILog>() });

            Assert.Equal(expected, verifier.GetType().Name);
        }

        private void Operation(IVerifierData before, CashRegisterTask task, AgentPostResult response)
        {
            builder.Operation.DefaultVerifierData.Returns(before);
            builder.Request.Task.Returns(task);
            if (response == null)
                builder.Response.Returns((IFiscalDocumentResponseData)null);
            else
                builder.Response.Result.Returns(response);
        }

        private VerifierCall Verifier(string name, params object[] extra)
        {
            var args = new List<object> { register, operations, Substitute.For<ILog>() };
            args.AddRange(extra);
            return new VerifierCall(Activator.CreateInstance(Library.GetType(Ns + name, true), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args.ToArray(), null));
        }

        private static FrontChequeTask NewCheque(bool storno)
        {
            return new Cheque { Storno = storno, CashPayment = 1000, Sales = new List<ChequeSale> { new ChequeSale("Dish", 950, 1, 0, null, null, null, 950) } };
        }

        private sealed class Cheque : FrontChequeTask
        {
            public Cheque()
            {
                typeof(FrontChequeTask).GetField("cardPayments", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, new List<ChequeCardPayment>());
            }
        }

        /// <summary>The verifier's public members, called by reflection (the class is internal).</summary>
        private sealed class VerifierCall
        {
            private readonly object verifier;

            public VerifierCall(object verifier) => this.verifier = verifier;

            public AgentPostResult GetOperationResult(IUser cashier, ILongRunningOperationBuilder lro) => Call("GetOperationResult", cashier, lro);

            public AgentPostResult DoCashRegisterAction(Func<AgentPostResult> action, ILongRunningOperationBuilder lro, CashRegisterTask task, bool skip, IUser cashier, CashRegisterResult cached)
                => Call("DoCashRegisterAction", action, lro, task, skip, cashier, cached);

            private AgentPostResult Call(string name, params object[] args)
            {
                try
                {
                    return (AgentPostResult)verifier.GetType().GetMethod(name).Invoke(verifier, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
        }
    }
}
