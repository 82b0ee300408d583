/*
 * Maps penalty or bonus types to decimal amounts for one optional schedule item, stored as a root
 * entity.
 */
using System;
using System.Collections.Generic;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Common.Enums;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("PenaltyOverride")]
    public class PenaltyOverride : PersistedEntity {
        private Guid? scheduleItemId;
        /// <summary>
        /// No constructor creates this dictionary, so it is null until assigned. The getter hands
        /// out this same instance, and the setter keeps the caller's instance. Keys are matched by
        /// PenaltyOrBonusType's Equals and GetHashCode.
        /// </summary>
        private Dictionary<PenaltyOrBonusType, decimal> penaltyMap;

        protected PenaltyOverride() {
        }

        public PenaltyOverride(Guid id, Guid? scheduleItemId) : base(id) {
            this.scheduleItemId = scheduleItemId;
        }

        public PenaltyOverride(Guid id) : base(id) {
        }

        public Guid? ScheduleItemId {
            get { return scheduleItemId; }
            set { scheduleItemId = value; }
        }
        
        public Dictionary<PenaltyOrBonusType, decimal> PenaltyMap {
            get { return penaltyMap; }
            set { penaltyMap = value; }
        }
    }
}
