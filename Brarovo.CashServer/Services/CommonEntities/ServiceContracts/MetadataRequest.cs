/*
 * Request contract carrying a Revision number and a DatabaseId, both value types defaulting to
 * zero and Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    internal sealed class MetadataRequest
    {
        [DataMember]
        public int Revision { get; set; }

        [DataMember]
        public Guid DatabaseId { get; set; }
    }
}
