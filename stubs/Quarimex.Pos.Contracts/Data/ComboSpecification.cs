// Stand-in for Quarimex.Pos.Contracts.Data.ComboSpecification (card/loyalty POS server contract, not served by any registry): a combo offered by a program.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class ComboSpecification
    {
        public Guid SourceActionId { get; set; }
        public Guid ProgramId { get; set; }
        public Guid? CategoryId { get; set; }
        public string Name { get; set; }
        public decimal PriceModification { get; set; }
        public ComboPriceModificationType PriceModificationType { get; set; }
        public List<ComboGroup> Groups { get; set; }
        public int SortOrder { get; set; }

        public enum ComboPriceModificationType
        {
            ToAmount,
            ToPercentage,
            PerMinuteToAmount,
            PerMinuteToPercentage,
            ReplaceAmount,
            ReplaceAmountPerMinute
        }
    }
}
