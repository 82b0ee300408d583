using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenOrderDto
    {
        public IReadOnlyCollection<IKitchenOrderCookingItemDto> Items { get; set; }

        public Guid BaseOrderId { get; set; }

        public int Number { get; set; }

        public object OrderType { get; set; }

        public object Table { get; set; }

        public object Waiter { get; set; }

        public DateTime OrderOpenTime { get; set; }

        public int InitialGuestsCount { get; set; }

        public int ActualGuestsCount { get; set; }

        public object CookingPriority { get; set; }

        public bool IsTopCookingPriority { get; set; }

        public int ExternalNumber { get; set; }

        public string TabName { get; set; }

        public string OriginName { get; set; }
    }
}
