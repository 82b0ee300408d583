/*
 * Adds the printer name to a successful agent result for a print job; the constructor forwards the
 * other seven values, including the warnings flag, to AgentOkResult and stores only printerName
 * itself.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "AgentPrintOkResult" )]
	public class AgentPrintOkResult : AgentOkResult
	{
		/// <summary>
		/// Leaves PrinterName null until the property is set.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public AgentPrintOkResult()
			: base()
		{
		}

		public AgentPrintOkResult( Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, string printerName )
			: base( agentId, localTime, name, taskId, success, message, warnings )
		{
            this.printerName = printerName;
		}

        private string printerName;
        public string PrinterName
        {
            get
            {
                return printerName;
            }
            set
            {
                printerName = value;
            }
        }
	}
}
