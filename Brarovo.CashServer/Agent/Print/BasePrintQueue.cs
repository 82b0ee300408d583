/*
 * Base for print queues that accept XML documents and report asynchronous print failures through
 * the PrintTaskError event. AddDocument checks the root element name and hands the document to the
 * subclass's Add. Unless it is a test document, the document is first converted with
 * PrintHelper.GetXDocument.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Agent.Print
{
    public abstract class BasePrintQueue
    {
        /// <summary>
        /// Асинхронное сообщение об ошибке печати
        /// </summary>
        public event EventHandler<PrintTaskErrorEventArgs> PrintTaskError;

        protected void OnPrintTaskError(PrintTaskErrorEventArgs e)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var e1 = PrintTaskError;
            if (e1 != null) e1(this, e);
        }

        protected abstract Task<AgentPostResult> Add(XElement document, bool waitForCompletion = false);

        public abstract XElement FormatDocument(XElement documentMarkup);

        public Task<AgentPostResult> AddDocument(XElement document, bool waitForCompletion = false)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            Task<AgentPostResult> result;
            switch (document.Name.LocalName)
            {
                // A nodoc root is never queued; the caller gets an already completed successful
                // result.
                case "nodoc":
                    result = BuildOkResult().ToCompletedTask(default(AgentPostResult));
                    break;
                // Test documents go to Add as they are, skipping the conversion.
                case "test":
                    result = Add(document, waitForCompletion);
                    break;
                default:
                    result = Add(PrintHelper.GetXDocument(document), waitForCompletion);
                    break;
            }

            return result;
        }

        protected static AgentPostResult BuildOkResult(string deviceName = null)
        {
            return new AgentPrintOkResult
            {
                Success = true,
                PrinterName = deviceName
            };
        }
    }
}
