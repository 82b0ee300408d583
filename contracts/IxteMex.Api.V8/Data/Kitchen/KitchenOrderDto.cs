using System;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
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

        public IOrderType OrderType { get; set; }

        public ITable Table { get; set; }

        public IUser Waiter { get; set; }

        public DateTime OrderOpenTime { get; set; }

        public int InitialGuestsCount { get; set; }

        public int ActualGuestsCount { get; set; }

        public IReadOnlyCollection<IKitchenOrderCookingItemDto> Items { get; set; }
    }
}
