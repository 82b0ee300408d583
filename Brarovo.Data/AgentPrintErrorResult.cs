/*
 * Extends the agent error result for print jobs by carrying the name of the printer involved,
 * while every other value passes unchanged to the AgentErrorResult constructor.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "AgentPrintErrorResult" )]
	public class AgentPrintErrorResult : AgentErrorResult
	{
		/// <summary>
		/// Leaves PrinterName null, and use from C# code draws an obsolete warning.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public AgentPrintErrorResult()
			: base()
		{
		}

		public AgentPrintErrorResult( Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, long hrCode, Int32 nCode, string details, string printerName )
			: base( agentId, localTime, name, taskId, success, message, hrCode, nCode, details )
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
		    set { printerName = value; }
		}

	}
}
