/*
 * Holds a connection code, a server URL, and agent and terminal Guids, which DataMember maps to
 * the JSON keys code, serverUrl, agentId and terminalId.
 */
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Delivery.ConnectionCode
{
    [DataContract]
    public sealed class TerminalInfo
    {
        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataMember(Name = "serverUrl")]
        public string ServerUrl { get; set; }

        [DataMember(Name = "agentId")]
        public Guid AgentId { get; set; }
            
        [DataMember(Name = "terminalId")]
        public Guid TerminalId { get; set; }

        public TerminalInfo()
        {
            
        }
    }
}
