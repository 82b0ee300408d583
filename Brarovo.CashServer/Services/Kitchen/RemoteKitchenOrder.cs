/*
 * Data contract for sending a kitchen order over the wire as a serialized string, together with
 * its id and an integer revision.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
    [DataContract]
    internal sealed class RemoteKitchenOrder
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string SerializedOrder { get; set; }

        [DataMember]
        public int Revision { get; set; }
    }
}
