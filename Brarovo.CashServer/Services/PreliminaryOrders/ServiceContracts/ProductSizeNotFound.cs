/*
 * Data contract whose only member is a product size id, serialized as a data member.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class ProductSizeNotFound
    {
        [DataMember]
        public Guid ProductSizeId { get; set; }
    }
}
