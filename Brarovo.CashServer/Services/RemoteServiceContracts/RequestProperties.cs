/*
 * Data contract carrying server and client Guid identifiers plus an optional RMS server revision
 * that may be null.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    public sealed class RequestProperties {
        [DataMember]
        public Guid ServerId { get; set; }

        [DataMember]
        public Guid ClientId { get; set; }

        [DataMember]
        public int? RmsServerRevision { get; set; }
    }
}
