using System;
using IxteMex.Api.Data.Assortment;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// A half of a compound kitchen order item.
    /// </summary>
    [Serializable]
    public sealed class KitchenOrderCompoundItemComponentDto
    {
        public Guid BaseCompoundItemComponentId { get; set; }

        public IProduct Product { get; set; }

        public Guid ItemSaleEventId { get; set; }

        public Guid ItemCookingEventId { get; set; }

        public decimal Amount { get; set; }

        public IReadOnlyCollection<KitchenOrderModifierItemDto> Modifiers { get; set; }
    }
}
