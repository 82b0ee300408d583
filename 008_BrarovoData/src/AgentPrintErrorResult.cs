/*
 * Error result for a print job that adds the printer name to the error data of AgentErrorResult;
 * the full constructor forwards hrCode, nCode and details to that base unchanged.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentPrintErrorResult")]
    public class AgentPrintErrorResult : AgentErrorResult
    {
        /// <summary>
        /// Null after the RPC constructor until the property sets it.
        /// </summary>
        private string printerName;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentPrintErrorResult()
        {
        }

        public AgentPrintErrorResult(Guid? agentId, long localTime, string name, Guid? taskId,
            bool success, string message, long hrCode, int nCode, string details, string printerName)
            : base(agentId, localTime, name, taskId, success, message, hrCode, nCode, details)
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
