using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using log4net;
using PrintTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Extended.PrintTextTask;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Print queue of one printing device. Each document is laid out for the device's fonts and
    /// sent to the agent as a print text task (the agent wrapper hands an external device's task
    /// to its emulator). Without waiting, the caller is answered at once and a failure is reported
    /// later through PrintTaskError.
    /// </summary>
    public sealed class PrintQueue : BasePrintQueue
    {
        private readonly IAgentDevice device;

        public PrintQueue(IAgentDevice device)
        {
            this.device = device ?? throw new ArgumentNullException(nameof(device));
        }

        private static ILog Log => LogWrapper.Log;

        protected override Task<AgentPostResult> Add(XElement document, bool waitForCompletion = false)
        {
            // "test" asks the device for its own test page, so it is sent as it is, with no text.
            var isTest = document.Name.LocalName == "test";
            var formatted = isTest ? document : FormatDocument(document);
            var text = isTest ? string.Empty : MarkupEncoderFactory.XmlToAgentStringEncoder.Encode(formatted, true);
            var task = new PrintTextTask(true, Guid.NewGuid(), device.Id, formatted, text);

            var printing = ServiceFactory.Instance.Agent.ExecuteTaskAsync(task)
                .ContinueWith(t => CheckResult(t), TaskContinuationOptions.ExecuteSynchronously);
            return waitForCompletion ? printing : BuildOkResult(device.FriendlyName).ToCompletedTask();
        }

        public override XElement FormatDocument(XElement documentMarkup)
        {
            var driver = device.Driver as PrinterDriver;
            var tape = new Tape(
                PrintHelper.GetFontPack(driver, device.Id, PrintHelper.GetFontWidthProvider(driver, device.Id, false)),
                PrintHelper.GetCharWidthProvider(driver));
            return PrintHelper.FormatDocument(tape, documentMarkup, TagSets.Full);
        }

        private AgentPostResult CheckResult(Task<AgentPostResult> printing)
        {
            var result = printing.Status == TaskStatus.RanToCompletion
                ? printing.Result
                : AgentErrorResult.Create(printing.Exception?.GetBaseException().Message ?? "Printing was canceled.");
            if (!result.Success)
            {
                Log.WarnFormat("Printing on \"{0}\" ({1}) failed: {2}", device.FriendlyName, device.Id, result.Message);
                OnPrintTaskError(new PrintTaskErrorEventArgs(device.Id, result.Message));
            }
            return result;
        }

        private static readonly LogWrapper LogWrapper = new LogWrapper(typeof(PrintQueue));
    }
}
