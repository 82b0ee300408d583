// Stand-in for Quarimex.Pos.Contracts.Data.ComboGroup (card/loyalty POS server contract, not served by any registry): a step of a combo.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class ComboGroup
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<ComboProduct> Products { get; set; }
        public bool SkipStep { get; set; }
    }
}
