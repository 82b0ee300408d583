/*
 * Adds a continuation to a print task that reports each per-printer result. Results with warnings
 * are logged and sent to the message service as warnings; failures are logged and sent as errors;
 * plain successes produce nothing. The message includes the order number and printer name when
 * both are available and uses a short pattern otherwise.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.Core
{
    public static class PrinterHelper
    {
        private static ILog Logger => LogFactory.Instance.GetLogger(typeof(PrinterHelper));

        private static void StandardPrintResultHandler(AgentPostResult agentResult, PrintHeleprData printHeleprData = null)
        {
            var okResult = agentResult as AgentOkResult;
            var logMessage = GetLogMessage(agentResult, printHeleprData);

            // Warnings are checked first, so an OK result with warnings is reported as a warning
            // and returns before the Success check.
            if (okResult != null && okResult.Warnings)
            {
                Logger.Warn(logMessage);
                Brarovo.CashServer.Services.ServiceFactory.Instance.Messages.AddWarningMessage(logMessage, "velvoBex");
                return;
            }

            // A successful result without warnings is neither logged nor shown.
            if (agentResult.Success)
                return;

            Logger.Error(logMessage);
            Brarovo.CashServer.Services.ServiceFactory.Instance.Messages.AddErrorMessage(logMessage, "velvoBex");
        }

        private static string GetLogMessage(AgentPostResult agentResult, PrintHeleprData printHeleprData)
        {
            string printerName = null;
            // The printer name comes from either a print error or a print OK result. Other result
            // types leave it null, which selects the short pattern.
            var printErrorResult = agentResult as AgentPrintErrorResult;
            if (printErrorResult != null)
                printerName = printErrorResult.PrinterName;
            var printOkResult = agentResult as AgentPrintOkResult;
            if (printOkResult != null)
                printerName = printOkResult.PrinterName;
            // The long pattern needs both helper data and a non-empty printer name. OrderNumber
            // may still be null and is then formatted as empty.
            return printHeleprData == null || string.IsNullOrEmpty(printerName)
                ? string.Format(ReportLocalResources.PrintingErrorLogMessagePattern, agentResult.Message)
                : string.Format(ReportLocalResources.PrintingErrorLogMessagePatternLong, printHeleprData.OrderNumber, printerName, agentResult.Message);
        }

        /// <summary>
        /// Цепочка обработки результатов печати в случае стандартной логики (ошибки печати принтера пишутся в лог, окно с ошибкой не показывается).
        /// </summary>
        /// <param name="printTask">Задача печати</param>
        /// <param name="printerHeleprData">Дополнительная информация о задаче печати</param>
        /// <returns>
        /// Задача, возвращающая результат печати. (AgentPostResult[])
        /// </returns>
		public static Task<AgentPostResult[]> ContinueWithStandardPrintContinuation(
            this Task<AgentPostResult[]> printTask,
            PrintHeleprData printerHeleprData = null)
        {
            if (printTask == null)
                throw new ArgumentNullException(nameof(printTask));

            // ContinueWith with no options also runs when printTask faulted or was canceled.
            // Reading t.Result then rethrows, so the returned task faults as well. On success the
            // original array is returned so callers can chain further.
            return printTask.ContinueWith(t => {
                t.Result.ForEach(r => StandardPrintResultHandler(r, printerHeleprData)); return t.Result;
            });
        }
	}

    /// <summary>
    /// Optional context for printing messages. Without it, messages use the short pattern.
    /// </summary>
    public class PrintHeleprData
    {
        public int? OrderNumber { get; set; }
    }
}
