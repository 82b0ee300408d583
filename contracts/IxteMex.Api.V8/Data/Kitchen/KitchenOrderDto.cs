using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// A kitchen order a plug-in creates.
    /// </summary>
    [Serializable]
    public sealed class KitchenOrderDto
    {
        public Guid BaseOrderId { get; set; }

        public int Number { get; set; }

        public Guid? OrderTypeId { get; set; }

        public Guid TableId { get; set; }

        public Guid? WaiterId { get; set; }

        public DateTime OrderOpenTime { get; set; }

        public int InitialGuestsCount { get; set; }

        public int ActualGuestsCount { get; set; }

        public IReadOnlyCollection<IKitchenOrderCookingItemDto> Items { get; set; }
    }
}
