// Stand-in for Quarimex.Pos.Contracts.Data.ApplicableMarketingCampaignInfo (card/loyalty POS server contract, not served by any registry): a program the guest can pay with or be refilled by.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class ApplicableMarketingCampaignInfo
    {
        public Guid MarketingCampaignId { get; set; }
        public int Order { get; set; }
        public ProgramType ProgramType { get; set; }
        public Guid WalletId { get; set; }
        public PaymentLimit PaymentLimit { get; set; }
        public bool NeedVerifyGuest { get; set; }
        public List<WalletInfo> WalletInfos { get; set; }
    }
}
