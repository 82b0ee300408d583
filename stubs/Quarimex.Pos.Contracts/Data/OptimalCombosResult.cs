// Stand-in for Quarimex.Pos.Contracts.Data.OptimalCombosResult (card/loyalty POS server contract, not served by any registry): the best combos per program.
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class OptimalCombosResult
    {
        public List<OptimalProgramCombosResult> ProgramResults { get; set; }
    }
}
