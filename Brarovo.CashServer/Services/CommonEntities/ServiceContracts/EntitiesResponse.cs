/*
 * Response contract returning Customer and Street records in two ProtoArray lists, the same two
 * kinds whose ids EntitiesRequest lists.
 */
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.RemoteServiceContracts;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    internal sealed class EntitiesResponse
    {
        [DataMember]
        public ProtoArray<Customer> Customers { get; set; }

        [DataMember]
        public ProtoArray<Street> Streets { get; set; }
    }
}
