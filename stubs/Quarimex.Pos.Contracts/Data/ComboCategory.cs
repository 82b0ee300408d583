// Stand-in for Quarimex.Pos.Contracts.Data.ComboCategory (card/loyalty POS server contract, not served by any registry): a category of combos.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class ComboCategory
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
