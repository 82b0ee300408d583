// Stand-in for Quarimex.Pos.Contracts.Data.OptimalProgramCombosResult (card/loyalty POS server contract, not served by any registry): a program's combos and the best combination of them.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class OptimalProgramCombosResult
    {
        public Guid ProgramId { get; set; }
        public List<ComboSpecification> Combos { get; set; }
        public List<AvailableCombo> OptimalCombosCombination { get; set; }
    }
}
