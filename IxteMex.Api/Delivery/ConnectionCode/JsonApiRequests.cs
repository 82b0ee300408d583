/*
 * JSON request bodies: a push carrying the server URL, the agent id and the terminal id, and a pop
 * carrying only an integer code.
 */
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Delivery.ConnectionCode
{
	[DataContract]
	internal sealed class CodePushRequest
	{
		/// <summary>
		/// DataMember names set the JSON keys, so renaming these fields keeps the wire format.
		/// </summary>
		[DataMember(Name = "serverUrl")]
		public string ServerUrl;
		
		[DataMember(Name = "agentId")]
		public Guid AgentId;

		[DataMember(Name = "terminalId")]
		public Guid TerminalId;

		public CodePushRequest(string serverUrl, Guid agentId, Guid terminalId)
		{
			ServerUrl = serverUrl;
			AgentId = agentId;
			TerminalId = terminalId;
		}
	}

	[DataContract]
	internal sealed class CodePopRequest
	{
		[DataMember(Name = "code")]
		public Int32 Code;

		public CodePopRequest(Int32 code)
		{
			Code = code;
		}
	}
}
