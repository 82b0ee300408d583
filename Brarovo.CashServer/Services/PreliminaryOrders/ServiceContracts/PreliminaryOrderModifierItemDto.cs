/*
 * Turns an order's modifier line into a data contract that refers to the dish only by its id,
 * alongside the amount and the child-modifier flag.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class PreliminaryOrderModifierItemDto
    {
        [DataMember]
        public Guid DishId { get; set; }
        [DataMember]
        public int Amount { get; set; }
        [DataMember]
        public bool IsChildModifier { get; set; }

        /// <summary>
        /// Throws on a null modifier; modifier.Dish is dereferenced directly, so a modifier with no
        /// dish fails here as well.
        /// </summary>
        internal static PreliminaryOrderModifierItemDto CreateFrom(PreliminaryOrderModifierItem modifier)
        {
            if (modifier == null)
            {
                throw new ArgumentNullException(nameof(modifier));
            }

            return new PreliminaryOrderModifierItemDto
            {
                DishId = modifier.Dish.Id,
                Amount = modifier.Amount,
                IsChildModifier = modifier.IsChildModifier
            };
        }
    }
}
