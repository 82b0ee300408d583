/*
 * Turns an order's product line into a data contract that carries the dish and the optional size
 * by id, the amount, and the modifiers converted one by one.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class PreliminaryOrderProductItemDto
    {
        [DataMember]
        public Guid DishId { get; set; }
        [DataMember]
        public decimal Amount { get; set; }
        [DataMember]
        public Guid? ProductSizeId { get; set; }
        [DataMember]
        public PreliminaryOrderModifierItemDto[] Modifiers { get; set; }

        /// <summary>
        /// Throws on a null product. Dish is dereferenced directly and so is required, while a
        /// missing ProductSize maps to a null ProductSizeId. Modifiers keep their order.
        /// </summary>
        internal static PreliminaryOrderProductItemDto CreateFrom(PreliminaryOrderProductItem product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            return new PreliminaryOrderProductItemDto
            {
                DishId = product.Dish.Id,
                Amount = product.Amount,
                ProductSizeId = product.ProductSize?.Id,
                Modifiers = product.Modifiers.Select(PreliminaryOrderModifierItemDto.CreateFrom).ToArray()
            };
        }
    }
}
