// Stand-in for Quarimex.Pos.Contracts.Data.GetOptimalCombosRequest (card/loyalty POS server contract, not served by any registry): an order sent for its best combos to be found.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class GetOptimalCombosRequest
    {
        public GetOptimalCombosRequest(Guid orderId, Deliveries.Delivery delivery, DiscountsMode discountsMode, ChequeGenerationMode chequeGenerationMode, Guid[] applicableMarketingCampaignIds, Guid[] manualConditions, long? timeout)
            : this(orderId, applicableMarketingCampaignIds, chequeGenerationMode, discountsMode)
        {
            Delivery = delivery;
            ManualConditions = manualConditions;
            Timeout = timeout;
        }

        public GetOptimalCombosRequest(Guid orderId, Guid[] applicableMarketingCampaignIds, ChequeGenerationMode chequeGenerationMode, DiscountsMode discountsMode)
        {
            OrderId = orderId;
            ApplicableMarketingCampaignIds = applicableMarketingCampaignIds;
            ChequeGenerationMode = chequeGenerationMode;
            DiscountsMode = discountsMode;
        }

        public Guid OrderId { get; set; }
        public Guid[] ApplicableMarketingCampaignIds { get; set; }
        public ChequeGenerationMode ChequeGenerationMode { get; set; }
        public DiscountsMode DiscountsMode { get; set; }
        public Deliveries.Delivery Delivery { get; set; }
        public Guid[] ManualConditions { get; set; }
        public long? Timeout { get; set; }
    }
}
