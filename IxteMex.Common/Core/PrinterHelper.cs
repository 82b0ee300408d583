/*
 * Adds a standard continuation to print tasks that logs each agent result and posts it to the
 * message service. Successful results flagged with warnings become warnings, and failed results
 * become errors.
 */
using System.Linq;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Data;
using log4net;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Core
{
	public static class PrinterHelper
	{
		private static ILog Logger => LogFactory.Instance.GetLogger(typeof (PrinterHelper));

		/// <summary>
		/// Successful results without warnings are silent. The warning check runs first, so a
		/// result with warnings is never reported as an error.
		/// </summary>
		private static void StandardPrintResultHandler(AgentPostResult agentResult, PrintHelperData printHelperData = null)
		{
			var resultOk = agentResult as AgentOkResult;
			var message = GetLogMessage(agentResult, printHelperData);
			if (resultOk != null && resultOk.Warnings)
			{
				Logger.Warn(message);
				ServiceFactory.Instance.Messages.AddWarningMessage(message, "velvoBex");
			}
			else if (!agentResult.Success)
			{
				Logger.Error(message);
				ServiceFactory.Instance.Messages.AddErrorMessage(message, "velvoBex");
			}
		}

		private static string GetLogMessage(AgentPostResult agentResult, PrintHelperData printHelperData)
		{
			string printerName = null;
			var errorResult = agentResult as AgentPrintErrorResult;
			if (errorResult != null)
				printerName = errorResult.PrinterName;
			var okResult = agentResult as AgentPrintOkResult;
			if (okResult != null)
				printerName = okResult.PrinterName;
			// The long pattern, with order number and printer name, is used only when both the
			// helper data and a printer name exist; only the two print-specific result types carry
			// a printer name.
			if (printHelperData == null || string.IsNullOrEmpty(printerName))
				return string.Format(ReportLocalResources.PrintingErrorLogMessagePattern, agentResult.Message);
			return string.Format(ReportLocalResources.PrintingErrorLogMessagePatternLong, printHelperData.OrderNumber, printerName, agentResult.Message);
		}

		public static Task<AgentPostResult[]> ContinueWithStandardPrintContinuation(this Task<AgentPostResult[]> printTask, PrintHelperData printerHelperData = null)
		{
			if (printTask == null)
				throw new System.ArgumentNullException(nameof(printTask));

			// If the print task faulted or was cancelled, reading t.Result rethrows and the
			// returned task faults; otherwise the same results pass through.
			return printTask.ContinueWith(t =>
			{
				t.Result.ForEach(r => StandardPrintResultHandler(r, printerHelperData));
				return t.Result;
			});
		}
	}
}
