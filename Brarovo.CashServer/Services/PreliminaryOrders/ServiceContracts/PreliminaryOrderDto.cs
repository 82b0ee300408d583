/*
 * Data contract for an order: the id and revision are always filled, and the content only when the
 * caller asks for more than metadata.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Data.Entities.CashServerEntities.PreliminaryOrders;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class PreliminaryOrderDto
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public int Revision { get; set; }
        [DataMember]
        public PreliminaryOrderContent Content { get; set; }

        /// <summary>
        /// A null Content is read as a deleted order, so a DTO built with metadataOnly set also
        /// reports IsDeletedOrder as true.
        /// </summary>
        public bool IsDeletedOrder => Content == null;

        internal static PreliminaryOrderDto CreateFrom(PreliminaryOrder order, bool metadataOnly)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            var result = new PreliminaryOrderDto
            {
                Id = order.Id,
                Revision = order.Revision
            };

            if (!metadataOnly)
            {
                result.Content = PreliminaryOrderContent.CreateFrom(order);
            }

            return result;
        }
    }
}
