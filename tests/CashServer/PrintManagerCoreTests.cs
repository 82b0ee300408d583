using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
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
    public class PrintManagerCoreTests
    {
        static PrintManagerCoreTests()
        {
            // The print queues reach the agent and the settings through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        private static readonly PrintManagerCore Core = new PrintManagerCore(Substitute.For<IConfigService>(),
            Substitute.For<ICashChequeService>(), Substitute.For<ICashRegisterService>(),
            Substitute.For<ILocalDevicesService>(), Substitute.For<IReportService>());

        private static IPrintingDevice Printer()
        {
            var driver = new TSPxxxDriver();
            driver.InitPrintParams(null, null);
            var printer = Substitute.For<IPrintingDevice>();
            printer.Id.Returns(Guid.NewGuid());
            printer.Driver.Returns(driver);
            return printer;
        }

        private static IAgentWrapper AgentAnsweringOk()
        {
            var agent = ServiceFactory.Instance.Agent;
            agent.ClearReceivedCalls();
            agent.ExecuteTaskAsync(Arg.Any<AgentMessage>())
                .Returns(Task.FromResult<AgentPostResult>(new AgentPrintOkResult { Success = true }));
            return agent;
        }

        private static PrintTextTask[] Sent(IAgentWrapper agent) =>
            agent.ReceivedCalls().Select(call => call.GetArguments()[0]).OfType<PrintTextTask>().ToArray();

        [Fact]
        public void AKitchenTicketIsPrintedOnTheSectionsDishPrinter()
        {
            var agent = AgentAnsweringOk();
            var section = Substitute.For<IRestaurantSection>();
            var dishPrinter = Printer();
            section.DishPrinter.Returns(dishPrinter);
            section.SecondDishPrinter.Returns((IPrintingDevice)null);

            var results = Core.PrintDishDirect(section, new XElement("doc", new XElement("f0", "Soup x2"))).Result;

            Assert.True(Assert.Single(results).Success);
            var sent = Assert.Single(Sent(agent));
            Assert.Equal<Guid?>(dishPrinter.Id, sent.DeviceId);
            Assert.Contains("Soup x2", sent.Text);
        }

        [Fact]
        public void ABillGoesToThePrinterBoundToThisTerminalRatherThanTheSections()
        {
            var agent = AgentAnsweringOk();
            var terminal = Substitute.For<ITerminal>();
            var terminalPrinter = Printer();
            ServiceFactory.Instance.LocalDevices.LocalTerminal.Returns(terminal);
            ServiceFactory.Instance.Config.CafeSetup.Instance.TerminalSettings.BillPrintersBindings
                .Returns(new Dictionary<ITerminal, IPrintingDevice> { [terminal] = terminalPrinter });
            var sectionPrinter = Printer();
            var section = Substitute.For<IRestaurantSection>();
            section.BillPrinter.Returns(sectionPrinter);

            Core.PrintBillDirect(section, new XElement("doc", new XElement("f0", "Bill"))).Wait();

            Assert.Equal<Guid?>(terminalPrinter.Id, Assert.Single(Sent(agent)).DeviceId);
        }
    }
}
