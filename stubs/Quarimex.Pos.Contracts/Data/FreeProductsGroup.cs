// Stand-in for Quarimex.Pos.Contracts.Data.FreeProductsGroup (card/loyalty POS server contract, not served by any registry): products a program gives for free, one to choose.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class FreeProductsGroup
    {
        public Guid SourceActionId { get; set; }
        public string DescriptionForUser { get; set; }
        public List<FreeProduct> Products { get; set; }
    }
}
