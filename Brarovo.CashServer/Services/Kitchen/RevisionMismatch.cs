/*
 * Data contract pairing an order id with two differing revision numbers, one from the server and
 * one from the client.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
    [DataContract]
    internal sealed class RevisionMismatch
    {
        [DataMember]
        public Guid OrderId { get; set; }

        [DataMember]
        public int ServerRevision { get; set; }

        [DataMember]
        public int ClientRevision { get; set; }
    }
}
