// Stand-in for Quarimex.Pos.Contracts.Data.UpdateOrderRequest (card/loyalty POS server contract, not served by any registry): an order sent for its loyalty to be calculated.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class UpdateOrderRequest
    {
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
    }
}
