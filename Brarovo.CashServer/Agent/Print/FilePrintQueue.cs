/*
 * Acts as a print queue whose "printer" is the log. Each document is laid out on a virtual tape
 * with monospace character widths, encoded into text lines and written as one Info entry. `Add`
 * does its work synchronously and returns an already completed task; if printing fails, the error
 * becomes a failed result and is also raised through `OnPrintTaskError`. Two internal helpers
 * write a document with a warning or with a driver/device/agent header in front, and all paths
 * share one font pack and `Format`.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Device.Printing;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;
using log4net;

namespace Brarovo.CashServer.Agent.Print
{
    public sealed class FilePrintQueue : BasePrintQueue
    {
        /// <summary>
        /// Set once by the constructor and used by every `Format` call.
        /// </summary>
        private readonly FontPack fontPack;

        /// <summary>
        /// The default font pack takes its character width from the file-printer width provider.
        /// </summary>
        public FilePrintQueue() : this(FontPack.CreateFullFontPack(FontWidthProviderFactory.FilePrinterProvider.GetDefaultWidth()))
        {
        }

        public FilePrintQueue(FontPack fontPack)
        {
            this.fontPack = fontPack;
        }

        private static ILog Log => LogWrapper.Log;

        /// <summary>
        /// `waitForCompletion` has no effect because the work finishes before returning. Only
        /// `Print` is inside the try; `Format` and encoding run before it.
        /// </summary>
        protected override Task<AgentPostResult> Add(XElement documentMarkup, bool waitForCompletion = false)
        {
            var formattedMarkup = Format(documentMarkup);
            var lines = MarkupEncoderFactory.FileEncoder.ToMultilineString(formattedMarkup);

            try
            {
                Print(lines);
            }
            catch (Exception e)
            {
                var errorResult = BuildErrorResult(e);
                // The error event carries `Guid.Empty` as its task id and the same message as the
                // returned result.
                OnPrintTaskError(new PrintTaskErrorEventArgs(Guid.Empty, errorResult.Message));
                return TaskUtils.ToCompletedTask(errorResult);
            }
            return TaskUtils.ToCompletedTask(BuildOkResult());
        }

        public override XElement FormatDocument(XElement documentMarkup)
        {
            return Format(documentMarkup);
        }

        /// <summary>
        /// Печатает сообщение о ошибке и содержимое печатного задания
        /// </summary>
        /// <param name="warning">Сообщение о ошибке</param>
        /// <param name="documentMarkup">Печатное задание</param>
        internal Task<AgentPostResult> PrintInvalidPrintTask(string warning, XElement documentMarkup)
        {
            // A `nodoc` root prints nothing and still reports success.
            if (documentMarkup.Name.LocalName == "nodoc")
            {
                return TaskUtils.ToCompletedTask(BuildOkResult());
            }

            var formattedMarkup = Format(documentMarkup);
            // The warning is inserted directly before the first formatted line, with no separator
            // added.
            var lines = MarkupEncoderFactory.FileEncoder.ToMultilineString(formattedMarkup)
                .Insert(0, warning);
            Print(lines);
            return TaskUtils.ToCompletedTask(BuildOkResult());
        }

        internal void LogPrint(PrinterDriver driver, PrintingAgentDevice device, XElement documentMarkup)
        {
            var driverLine = $"Driver: {driver.Name}";

            var deviceLine = $"Device: \"{device.FriendlyName}\" ({device.Id})";

            // `TryGet` gives null for an unknown agent id, which leads to the "Agent not found"
            // line instead of an exception.
            var agent = ServiceFactory.Instance.ServerEntities.TryGet<Data.Agent>(device.AgentId);
            var agentLine = agent != null
                ? $"Agent \"{agent.Name}\" {ServiceFactory.Instance.Networking.GetAgentAddress(agent)} ({agent.Id})"
                : "Agent not found";

            var formattedMarkup = Format(documentMarkup);
            var formattedLines = MarkupEncoderFactory.FileEncoder.ToMultilineString(formattedMarkup);

            // Output is three header lines for driver, device and agent, followed by the formatted
            // document.
            var lines = $"{driverLine}{Environment.NewLine}{deviceLine}{Environment.NewLine}{agentLine}{Environment.NewLine}{formattedLines}";
            Print(lines);
        }

        public XElement Format(XElement markup)
        {
            // A new tape is created for each call, so no layout state carries over between
            // documents.
            var tape = new Tape(fontPack, CharWidthProviderFactory.Monospace);
            tape.Print(markup, TagSets.Full);
            return tape.Format();
        }

        private static void Print(string lines)
        {
            // The leading newline starts the printed block on its own line, after the log entry
            // prefix.
            Log.Info($"{Environment.NewLine}{lines}");
        }

        private static AgentPostResult BuildErrorResult(Exception exception)
        {
            // A BrarovoException found in the exception is preferred for its message. Otherwise
            // the outer exception's message is used for both Message and Details.
            var brarovoException = exception.GetException<BrarovoException>();
            var message = brarovoException?.Message ?? exception.Message;

            return new AgentErrorResult { Message = message, Details = message, Success = false };
        }

        /// <summary>
        /// The logger is created for `PrintQueue`, not for this class, so entries appear under that
        /// type's logger name.
        /// </summary>
        private static readonly LogWrapper LogWrapper = new LogWrapper(typeof(PrintQueue));
    }
}
