/*
 * Extends PenaltyOrBonusType with a nullable threshold and multiplier, passing name, notation,
 * comment and sum unchanged to the base constructor. It inherits the null checks on Notation and
 * Comment. The two new values take any decimal, including null.
 */
using System;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Common.Enums;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [DataClass("SessionClosePenaltyType")]
    public class SessionClosePenaltyType : PenaltyOrBonusType
    {
        private decimal? treshold;

        private decimal? multiplier;

        /// <summary>
        /// Protected and empty, so every field keeps its default.
        /// </summary>
        protected SessionClosePenaltyType() {
        }

        public SessionClosePenaltyType(Guid id, LocalizableValue name, LocalizableValue notation,
            LocalizableValue comment, decimal? sum, decimal? treshold, decimal? multiplier)
            : base(id, name, notation, comment, sum) {
            this.treshold = treshold;
            this.multiplier = multiplier;
        }

        /// <summary>
        /// Leaves sum, treshold and multiplier all null.
        /// </summary>
        public SessionClosePenaltyType(Guid id, LocalizableValue name, LocalizableValue notation,
            LocalizableValue comment)
            : base(id, name, notation, comment) {
        }

        
        public decimal? Treshold {
            get { return treshold; }
            set { treshold = value; }
        }
        
        public decimal? Multiplier {
            get { return multiplier; }
            set { multiplier = value; }
        }
    }
}
