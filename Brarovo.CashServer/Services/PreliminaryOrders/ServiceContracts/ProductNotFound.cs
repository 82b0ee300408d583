/*
 * Data contract whose only member is a product id, serialized as a data member.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class ProductNotFound
    {
        [DataMember]
        public Guid ProductId { get; set; }
    }
}
