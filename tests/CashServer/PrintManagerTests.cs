using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;
using AgentMessage = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessage;
using PrintTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Extended.PrintTextTask;

namespace Brarovo.Tests.CashServer
{
    public class PrintManagerTests
    {
        static PrintManagerTests()
        {
            // The print queue reaches the agent through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        private static IPrintingDevice Printer(AgentDriver driver)
        {
            var printer = Substitute.For<IPrintingDevice>();
            printer.Id.Returns(Guid.NewGuid());
            printer.Driver.Returns(driver);
            return printer;
        }

        [Fact]
        public void AReceiptOfTheCashServersOwnRegisterIsLaidOutAndSentToThePrinterItIsBoundTo()
        {
            var printerDriver = new TSPxxxDriver();
            printerDriver.InitPrintParams(null, null);
            var printer = Printer(printerDriver);
            var register = Substitute.For<ICashRegister>();
            register.Driver.Returns(new CashServerDriverSub(new CashServerDriver(null), printer));
            PrintTextTask sent = null;
            ServiceFactory.Instance.Agent.ExecuteTaskAsync(Arg.Do<AgentMessage>(m => sent = m as PrintTextTask))
                .Returns(Task.FromResult<AgentPostResult>(new AgentPrintOkResult { Success = true }));

            var results = PrintManager.PrintReceiptCheque(register, new XElement("doc", new XElement("f0", "Receipt 42")), true).Result;

            Assert.True(Assert.Single(results).Success);
            Assert.Equal<Guid?>(printer.Id, sent.DeviceId);
            Assert.Contains("Receipt 42", sent.Text);
        }

        [Fact]
        public void ADocumentForADeviceThatCannotPrintNeverReachesTheAgent()
        {
            var agent = ServiceFactory.Instance.Agent;
            agent.ClearReceivedCalls();

            var result = PrintManager.PrintDocument(Printer(new CashServerDriver(null)), new XElement("doc", new XElement("f0", "Bill"))).Result;

            Assert.True(result.Success);
            agent.DidNotReceiveWithAnyArgs().ExecuteTaskAsync(default(AgentMessage));
        }
    }
}
