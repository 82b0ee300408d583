// Stand-in for Quarimex.Pos.Contracts.Data.Upsale (card/loyalty POS server contract, not served by any registry): products a program suggests.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class Upsale
    {
        public Guid SourceActionId { get; set; }
        public string SuggestionText { get; set; }
        public string[] ProductCodes { get; set; }
    }
}
