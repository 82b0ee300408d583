// Stand-in for Quarimex.Pos.Contracts.Data.LoyaltyResult (card/loyalty POS server contract, not served by any registry): the programs, combo categories and coupons applied to an order.
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class LoyaltyResult
    {
        public List<ComboCategory> ComboCategories { get; set; }
        public List<LoyaltyProgramResult> ProgramResults { get; set; }
        public List<Coupon> ActivatedCoupons { get; set; }
    }
}
