using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenOrderCompoundItemComponentDto
    {
        public Guid BaseCompoundItemComponentId { get; set; }
        public IProduct Product { get; set; }
        public Guid ItemSaleEventId { get; set; }
        public Guid ItemCookingEventId { get; set; }
        public decimal Amount { get; set; }
        public IReadOnlyList<KitchenOrderModifierItemDto> Modifiers { get; set; }
    }
}
