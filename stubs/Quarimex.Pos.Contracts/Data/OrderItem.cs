// Stand-in for Quarimex.Pos.Contracts.Data.OrderItem (card/loyalty POS server contract, not served by any registry): one row of an order: a product, a component or a modifier, with its sums.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class OrderItem
    {
        public enum OrderItemType
        {
            Product,
            Modifier,
            PrimaryComponent,
            SecondaryComponent,
            CommonModifier
        }

        public class ComboItemInformation
        {
            public ComboItemInformation(Guid comboId, Guid comboSourceId, Guid comboGroupId, string comboSize)
            {
                ComboId = comboId;
                ComboSourceId = comboSourceId;
                ComboGroupId = comboGroupId;
                ComboSize = comboSize;
            }

            public Guid ComboId { get; set; }
            public Guid ComboSourceId { get; set; }
            public Guid ComboGroupId { get; set; }
            public string ComboSize { get; set; }
        }

        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public decimal Amount { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ProductCategory { get; set; }
        public DateTime? PrintTime { get; set; }
        public string Comment { get; set; }
        public string Size { get; set; }
        public OrderItemType ItemType { get; set; }
        public ComboItemInformation ComboInformation { get; set; }
        public decimal Sum { get; set; }
        public decimal SumAfterDiscount { get; set; }
        public decimal SumAfterAllDiscounts { get; set; }
        public bool IsSplitBill { get; set; }
    }
}
