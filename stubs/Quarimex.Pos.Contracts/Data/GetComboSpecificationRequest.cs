// Stand-in for Quarimex.Pos.Contracts.Data.GetComboSpecificationRequest (card/loyalty POS server contract, not served by any registry): asks a combo's specification.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class GetComboSpecificationRequest
    {
        public Guid SourceActionId { get; set; }
    }
}
