/*
 * Serializable contract for one call's state, exchanged between the main cash and terminals;
 * Revision orders successive versions of the call.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Tapi.ServiceContracts
{
    [DataContract]
    internal sealed class CallInfo : ICallInfo
    {
        [DataMember]
        public int CallId { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string ParentLineName { get; set; }

        [DataMember]
        public IncomingCallState CallState { get; set; }

        [DataMember]
        public string ConnectedLine { get; set; }

        [DataMember]
        public Guid? ConnectedAgentId { get; set; }

        /// <summary>
        /// Stamped by the main cash instance from its change counter, not by the sender.
        /// </summary>
        [DataMember]
        public int Revision { get; set; }
    }
}
