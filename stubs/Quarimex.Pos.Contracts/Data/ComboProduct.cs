// Stand-in for Quarimex.Pos.Contracts.Data.ComboProduct (card/loyalty POS server contract, not served by any registry): a product that can fill a combo step.
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class ComboProduct
    {
        public string Code { get; set; }
        public decimal PriceModificationAmount { get; set; }
        public string Size { get; set; }
        public List<string> ForbiddenModifiersCodes { get; set; }
    }
}
