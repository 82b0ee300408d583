using System;
using System.Xml.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Xunit;
using AgentTasks = Brarovo.CashServer.Services.Data.AgentTasks;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A task for another terminal's agent: AgentWrapper writes it with the cash server's serialization
    /// service, and that terminal's FrontAgentService reads it with the same service, whose registry (as
    /// the cash server registers it) names the server's own task classes.
    /// </summary>
    public class AgentTaskExchangeTests
    {
        [Fact]
        public void ATaskReadByTheMainCashKeepsItsValues()
        {
            EntitiesRegistry.RegisterClasses();
            CashServerEntityRegister.RegisterCashServerEntities();
            var service = (ISerializationService)Activator.CreateInstance(
                typeof(ISerializationService).Assembly.GetType("Brarovo.CashServer.Services.SerializationService", true), true);
            AgentMessage Sent(AgentMessage task) => service.FromXml<AgentMessage>(service.ToXml(task));
            var printer = Guid.NewGuid();

            var print = (AgentTasks.PrintTextTask)Sent(new PrintTextTask(true, Guid.NewGuid(), printer, new XElement("doc", "Tea 2.50"), "Tea 2.50"));
            var payIn = (AgentTasks.PayInTask)Sent(new PayInTask(true, Guid.NewGuid(), printer, 10m));
            var payOut = (AgentTasks.PayOutTask)Sent(new PayOutTask(true, Guid.NewGuid(), printer, 5m));
            var zReport = (AgentTasks.ZReportTask)Sent(new ZReportTask(true, Guid.NewGuid(), printer, true));

            Assert.Equal("Tea 2.50", print.Text);
            Assert.Equal("Tea 2.50", print.Document.Value);
            Assert.Equal(printer, print.DeviceId);
            Assert.Equal(10m, payIn.Sum);
            Assert.Equal(5m, payOut.Sum);
            Assert.True(zReport.PrintCashRegisterTape);
        }
    }
}
