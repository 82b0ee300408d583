/*
 * Data contract pairing an order id with an integer revision, both serialized as data members.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class EntityCheckInfo
    {
        [DataMember]
        public Guid OrderId { get; set; }
        [DataMember]
        public int Revision { get; set; }
    }
}
