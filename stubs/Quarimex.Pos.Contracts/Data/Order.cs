// Stand-in for Quarimex.Pos.Contracts.Data.Order (card/loyalty POS server contract, not served by any registry): an order with its items, as the loyalty is calculated on it.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class Order
    {
        public Order(OrderItem[] items)
        {
            Items = items;
        }

        public OrderItem[] Items { get; set; }
        public Guid Id { get; set; }
        public string PointOfSaleGroupName { get; set; }
        public Guid TerminalGroupId { get; set; }
        public int Number { get; set; }
        public DateTime OpenTime { get; set; }
        public DateTime? CloseTime { get; set; }
        public Guid? OrderTypeId { get; set; }
        public string OrderTypeName { get; set; }
        public bool IsSplitBill { get; set; }
        public Guid? PriceCategoryId { get; set; }
    }
}
