// Stand-in for the braratroCard5.Mobile.Contracts.Data order types (mobile card channel contract, not served by any registry): the order the app reads and the payments it adds.
using System;
using System.Collections.Generic;

namespace braratroCard5.Mobile.Contracts.Data
{
    public class GetOrderRequest
    {
        public Guid OrderId { get; set; }
    }

    public class GetOrderResult
    {
        public int Number { get; set; }
        public OrderItem[] Items { get; set; }
        public string OpenTime { get; set; }
        public string WaiterName { get; set; }
        public string CloseTime { get; set; }
        public decimal Sum { get; set; }
        public decimal SumAfterDiscount { get; set; }
    }

    public enum OrderItemType
    {
        ProductItem,
        Modifier,
        CompoundComponent,
        CommonModifier
    }

    public class ComboItemInformation
    {
        public ComboItemInformation(Guid comboId, Guid sourceActionId, Guid groupId)
        {
            ComboId = comboId;
            SourceActionId = sourceActionId;
            GroupId = groupId;
        }

        public Guid ComboId { get; set; }
        public Guid SourceActionId { get; set; }
        public Guid GroupId { get; set; }
    }

    public class OrderItem
    {
        public OrderItem(Guid id, Guid? parentId, string num, string name, decimal amount, decimal sum, decimal sumAfterDiscount,
            string size, OrderItemType type, ComboItemInformation comboInformation)
        {
            Id = id;
            ParentId = parentId;
            Num = num;
            Name = name;
            Amount = amount;
            Sum = sum;
            SumAfterDiscount = sumAfterDiscount;
            Size = size;
            Type = type;
            ComboInformation = comboInformation;
        }

        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public string Num { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public decimal Sum { get; set; }
        public decimal SumAfterDiscount { get; set; }
        public string Size { get; set; }
        public OrderItemType Type { get; set; }
        public ComboItemInformation ComboInformation { get; set; }
    }

    public class PaymentRequest
    {
        public Guid MarketingCampaignId { get; set; }
        public Guid WalletId { get; set; }
        public decimal Sum { get; set; }
    }

    public class UpdateOrderRequest
    {
        public Guid OrderId { get; set; }
        public PaymentRequest[] Payments { get; set; }
    }

    public class UpdateOrderResult
    {
        public bool Success { get; set; }

        public static UpdateOrderResult CreateSuccess()
        {
            return new UpdateOrderResult { Success = true };
        }
    }
}
