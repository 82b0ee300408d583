// Stand-in for Quarimex.Pos.Contracts.Data.UpdateOrderRequest (card/loyalty POS server contract, not served by any registry): an order sent for its loyalty to be calculated.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class UpdateOrderRequest
    {
        public UpdateOrderRequest(Order order, Deliveries.Delivery delivery, Guid[] applicableMarketingCampaignIds, string[] coupons, Guid[] manualConditions, ChequeGenerationMode chequeGenerationMode, DiscountsMode discountsMode, bool hasFixedDiscounts, DynamicDiscount[] dynamicDiscounts, WalletPayment[] walletPayments)
            : this(order.Id, applicableMarketingCampaignIds, chequeGenerationMode, discountsMode, null)
        {
            Order = order;
            Delivery = delivery;
            Coupons = coupons;
            ManualConditions = manualConditions;
            HasFixedDiscounts = hasFixedDiscounts;
            DynamicDiscounts = dynamicDiscounts;
            WalletPayments = walletPayments;
        }

        public UpdateOrderRequest(Guid orderId, Guid[] applicableMarketingCampaignIds, ChequeGenerationMode chequeGenerationMode, DiscountsMode discountsMode, Dictionary<Guid, decimal> notProcessedPayments)
        {
            OrderId = orderId;
            ApplicableMarketingCampaignIds = applicableMarketingCampaignIds;
            ChequeGenerationMode = chequeGenerationMode;
            DiscountsMode = discountsMode;
            NotProcessedPayments = notProcessedPayments;
        }

        public Guid OrderId { get; set; }
        public Guid[] ApplicableMarketingCampaignIds { get; set; }
        public ChequeGenerationMode ChequeGenerationMode { get; set; }
        public DiscountsMode DiscountsMode { get; set; }
        public Dictionary<Guid, decimal> NotProcessedPayments { get; set; }
        public Order Order { get; set; }
        public Deliveries.Delivery Delivery { get; set; }
        public string[] Coupons { get; set; }
        public Guid[] ManualConditions { get; set; }
        public bool HasFixedDiscounts { get; set; }
        public DynamicDiscount[] DynamicDiscounts { get; set; }
        public WalletPayment[] WalletPayments { get; set; }
    }
}
