/*
 * Extends AutoPenaltyType with a threshold in minutes and a SchedulePenaltyType. The full
 * constructor passes the name, notation, comment and sum to the base and stores the two extra
 * values. The short constructor passes on only the first four.
 */
using System;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [DataClass("SchedulePenalty")]
    public class SchedulePenalty : AutoPenaltyType
    {
        /// <summary>
        /// A plain int with no range check. It is 0, and type is null, after the short or protected
        /// constructor.
        /// </summary>
        private int tresholdMinutes;

        private SchedulePenaltyType type;

        protected SchedulePenalty() {
        }

        public SchedulePenalty(Guid id, LocalizableValue name, LocalizableValue notation,
            LocalizableValue comment, decimal? sum, int tresholdMinutes, SchedulePenaltyType type)
            : base(id, name, notation, comment, sum) {
            this.tresholdMinutes = tresholdMinutes;
            this.type = type;
        }

        public SchedulePenalty(Guid id, LocalizableValue name, LocalizableValue notation,
            LocalizableValue comment)
            : base(id, name, notation, comment) {
        }

        
        public int TresholdMinutes {
            get { return tresholdMinutes; }
            set { tresholdMinutes = value; }
        }
        
        public SchedulePenaltyType Type {
            get { return type; }
            set { type = value; }
        }
    }
}
