/*
 * Success result for a print job that adds the printer name to AgentOkResult; it does not override
 * Process, so the visitor handles it through the AgentOkResult overload.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentPrintOkResult")]
    public class AgentPrintOkResult : AgentOkResult
    {
        /// <summary>
        /// May be null; nothing here checks it.
        /// </summary>
        private string printerName;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentPrintOkResult()
        {
        }

        public AgentPrintOkResult(Guid? agentId, long localTime, string name, Guid? taskId,
            bool success, string message, bool warnings, string printerName)
            : base(agentId, localTime, name, taskId, success, message, warnings)
        {
            this.printerName = printerName;
        }

        public string PrinterName
        {
            get { return printerName; }
            set { printerName = value; }
        }
    }
}
