/*
 * Serializable snapshot of an order's creation time, number, origin name and product lines.
 * CreateFrom builds it from a PreliminaryOrder entity, converting each product through
 * PreliminaryOrderProductItemDto.CreateFrom.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Brarovo.CashServer.Data.Entities.CashServerEntities.PreliminaryOrders;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class PreliminaryOrderContent
    {
        [DataMember]
        public DateTime CreateTime { get; set; }
        [DataMember]
        public string Number { get; set; }
        [DataMember]
        public string OriginName { get; set; }
        [DataMember]
        public PreliminaryOrderProductItemDto[] Products { get; set; }

        /// <summary>
        /// Throws on a null order; the Products array keeps the entity's products in the same order
        /// and count.
        /// </summary>
        internal static PreliminaryOrderContent CreateFrom(PreliminaryOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            return new PreliminaryOrderContent
            {
                CreateTime = order.CreateTime,
                Number = order.Number,
                OriginName = order.OriginName,
                Products = order.Products.Select(PreliminaryOrderProductItemDto.CreateFrom).ToArray()
            };
        }
    }
}
