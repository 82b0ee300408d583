// Stand-in for Quarimex.Pos.Contracts.Data.LoyaltyProgramResult (card/loyalty POS server contract, not served by any registry): what one marketing program gives an order.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class LoyaltyProgramResult
    {
        public Guid MarketingCampaignId { get; set; }
        public string Name { get; set; }
        public List<ComboSpecification> Combos { get; set; }
        public List<FreeProductsGroup> FreeProducts { get; set; }
        public List<Upsale> Upsales { get; set; }
        public List<LoyaltyOperation> Operations { get; set; }
        public List<AvailableCombo> AvailableCombos { get; set; }
        public List<ManualCondition> ManualConditions { get; set; }
        public bool NeedActivateCertificate { get; set; }
    }
}
