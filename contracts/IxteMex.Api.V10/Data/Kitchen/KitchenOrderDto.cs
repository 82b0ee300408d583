using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenOrderDto
    {
        public IReadOnlyCollection<IKitchenOrderCookingItemDto> Items { get; set; }
        public Guid BaseOrderId { get; set; }
        public int Number { get; set; }
        public DateTime OrderOpenTime { get; set; }
        public int InitialGuestsCount { get; set; }
        public int ActualGuestsCount { get; set; }
        public int CookingPriority { get; set; }
        public bool IsTopCookingPriority { get; set; }
        public string ExternalNumber { get; set; }
        public string TabName { get; set; }
        public string OriginName { get; set; }
    }
}
