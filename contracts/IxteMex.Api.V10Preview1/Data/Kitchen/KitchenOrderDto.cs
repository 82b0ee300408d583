using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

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
        public IOrderType OrderType { get; set; }
        public ITable Table { get; set; }
        public IUser Waiter { get; set; }
    }
}
