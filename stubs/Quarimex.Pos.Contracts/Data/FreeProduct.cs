// Stand-in for Quarimex.Pos.Contracts.Data.FreeProduct (card/loyalty POS server contract, not served by any registry): a free product and its allowed sizes.
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class FreeProduct
    {
        public string Code { get; set; }
        public List<string> Sizes { get; set; }
    }
}
