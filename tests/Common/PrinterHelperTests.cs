using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using IxteMex.Localization.Resources;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Common
{
    public class PrinterHelperTests
    {
        static PrinterHelperTests()
        {
            // PrinterHelper reaches the messages through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void WarningsAndFailuresReachTheUserWithOrderAndPrinterWhileAPlainSuccessIsSilent()
        {
#pragma warning disable 618
            var messages = ServiceFactory.Instance.Messages;
#pragma warning restore 618
            messages.ClearReceivedCalls();
            var results = new AgentPostResult[]
            {
                new AgentOkResult(null, 0, "ok", null, true, "printed", false),
                new AgentPrintOkResult(null, 0, "warn", null, true, "paper low", true, "Kitchen"),
                new AgentPrintErrorResult(null, 0, "error", null, false, "jammed", 0, 0, null, "Bar"),
                new AgentErrorResult(null, 0, "error", null, false, "offline", 0, 0, null),
            };

            var returned = Task.FromResult(results).ContinueWithStandardPrintContinuation(new PrintHelperData { OrderNumber = 12 }).Result;

            Assert.Same(results, returned);
            var longPattern = ReportLocalResources.PrintingErrorLogMessagePatternLong;
            messages.Received(1).AddWarningMessage(string.Format(longPattern, 12, "Kitchen", "paper low"), "velvoBex");
            messages.Received(1).AddErrorMessage(string.Format(longPattern, 12, "Bar", "jammed"), "velvoBex");
            messages.Received(1).AddErrorMessage(string.Format(ReportLocalResources.PrintingErrorLogMessagePattern, "offline"), "velvoBex");
            messages.ReceivedWithAnyArgs(1).AddWarningMessage(default, default);
            messages.ReceivedWithAnyArgs(2).AddErrorMessage(default, default);
        }
    }
}
