/*
 * Request contract listing customer ids and street ids as ProtoArray wrappers of Guid, plus the
 * DatabaseId they apply to.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.RemoteServiceContracts;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    internal sealed class EntitiesRequest
    {
        [DataMember]
        public ProtoArray<Guid> CustomerIds { get; set; }

        [DataMember]
        public ProtoArray<Guid> StreetIds { get; set; }

        [DataMember]
        public Guid DatabaseId { get; set; }
    }
}
