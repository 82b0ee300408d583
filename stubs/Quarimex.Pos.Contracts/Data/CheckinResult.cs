// Stand-in for Quarimex.Pos.Contracts.Data.CheckinResult (card/loyalty POS server contract, not served by any registry): an order's loyalty as the server calculated it.
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class CheckinResult
    {
        public LoyaltyResult LoyaltyResult { get; set; }
        public string ChequeFooter { get; set; }
        public ApplicableMarketingCampaignInfo[] ApplicableMarketingCampaignInfos { get; set; }
    }
}
