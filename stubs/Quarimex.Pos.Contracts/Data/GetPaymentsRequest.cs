// Stand-in for Quarimex.Pos.Contracts.Data.GetPaymentsRequest (card/loyalty POS server contract, not served by any registry): asks which programs can pay an order.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class GetPaymentsRequest
    {
        public GetPaymentsRequest(Guid orderId, Guid[] applicableMarketingCampaignIds)
        {
            OrderId = orderId;
            ApplicableMarketingCampaignIds = applicableMarketingCampaignIds;
        }

        public Guid OrderId { get; set; }
        public Guid[] ApplicableMarketingCampaignIds { get; set; }
    }
}
