// Stand-in for Quarimex.Pos.Contracts.Data.CalculateComboPriceResult (card/loyalty POS server contract, not served by any registry): a combo's price and the groups filled wrong.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class CalculateComboPriceResult
    {
        public decimal Price { get; set; }
        public List<Guid> IncorrectlyFilledGroups { get; set; }
    }
}
