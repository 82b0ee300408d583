/*
 * Prints a receipt slip's markup, either as a plain report or as a receipt cheque on a cash
 * register. Before printing it logs a copy of the document in which the first image element's
 * content is shortened. The original document goes to the printer unchanged.
 */
extern alias IxteMexApiV8;
#region using

using System;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Common.Core;

#endregion

namespace IxteMex.Api.V8 {

	/// <summary>
	/// <para>Печать чеков и отчетов</para>
	/// </summary>
    internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<PluginPrinter>();
        
        /// <summary>
        /// A null register makes every Print call print the markup as a report instead of a receipt
        /// cheque.
        /// </summary>
        public PluginPrinter(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister;            
        }

        public void Print(ReceiptSlip slip)
        {
            if (slip == null)
            {
                throw new ArgumentNullException(nameof(slip));
            }
            if (slip.Doc == null)
            {
                throw new ArgumentException(string.Format("{0} is null.", nameof(slip.Doc)), nameof(slip));
            }
            if (Disposed)
            {
                throw new ObjectDisposedException(nameof(PluginPrinter));
            }
            // XElement's copy constructor makes a deep copy, so trimming for the log does not
            // alter the printed document.
            var docLog = new XElement(slip.Doc);
            var imageXeLog = docLog.Descendants().FirstOrDefault(a => a.Name.LocalName.Equals("image"));
            if (imageXeLog != null)
            {
                // Keeps at most LogXmlLongMessageLimit characters of the image text, prefixed with
                // "Trimmed: ". Shorter values are kept whole but still get the prefix.
                imageXeLog.Value = $"Trimmed: {imageXeLog.Value.Substring(0, Math.Min(imageXeLog.Value.Length, LogXmlLongMessageLimit))}";
            }
            var xmlMessage = ServiceFactory.Instance.Serialization.ToXml(docLog);
            if (cashRegister == null)
            {
                PrintManager.Instance.PrintMarkupAsReport(slip.Doc);
                Log.Info("Print markup as report: " + xmlMessage);
            }
            else
            {
                // The log entry is written after the print call, and this call passes false for
                // the cheque flag.
                PrintManager.Instance.PrintReceiptCheque(cashRegister, slip.Doc, false)
                    .ContinueWithStandardPrintContinuation();
                Log.Info("Print receipt cheque: " + xmlMessage);
            }
		}
    }
}
