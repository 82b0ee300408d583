// Stand-in for Quarimex.Pos.Contracts.Data.ManualCondition (card/loyalty POS server contract, not served by any registry): a program condition switched on by hand.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class ManualCondition
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActivated { get; set; }
        public bool IsDynamicDiscount { get; set; }
        public bool IsApplicableOnCashierScreen { get; set; }
    }
}
