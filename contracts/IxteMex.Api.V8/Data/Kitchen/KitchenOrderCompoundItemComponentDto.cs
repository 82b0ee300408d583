using System;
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

        public Guid ProductId { get; set; }

        public Guid ItemSaleEventId { get; set; }

        public Guid ItemCookingEventId { get; set; }

        public decimal Amount { get; set; }

        public IReadOnlyCollection<KitchenOrderModifierItemDto> Modifiers { get; set; }
    }
}
