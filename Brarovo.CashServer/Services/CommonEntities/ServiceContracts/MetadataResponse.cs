/*
 * Response contract with CommonEntityMetadata lists for customers and streets, plus two int
 * revision numbers, MaxRevision and SyncRevision, of the same type as MetadataRequest.Revision.
 */
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.RemoteServiceContracts;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    internal sealed class MetadataResponse
    {
        [DataMember]
        public ProtoArray<CommonEntityMetadata> Customers { get; set; }

        [DataMember]
        public ProtoArray<CommonEntityMetadata> Streets { get; set; }

        [DataMember]
        public int MaxRevision { get; set; }

        [DataMember]
        public int SyncRevision { get; set; }
    }
}
