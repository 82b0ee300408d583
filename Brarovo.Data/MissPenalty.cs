/*
 * An AutoPenaltyType that adds one optional ScheduleType. The longer constructor forwards the
 * name, notation, comment and sum to the base and then stores the schedule type.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("MissPenalty"), PublicAPI]
    public class MissPenalty : AutoPenaltyType
    {
        /// <summary>
        /// Unlike EmployeeScheduleItem's schedule type, this field is not marked NotNullField and
        /// its setter does no null check.
        /// </summary>
        private ScheduleType scheduleType;

        protected MissPenalty()
        {
        }

        public MissPenalty(Guid id, LocalizableValue name, LocalizableValue notation, LocalizableValue comment,
            decimal? sum, ScheduleType scheduleType) : base(id, name, notation, comment, sum)
        {
            this.scheduleType = scheduleType;
        }

        /// <summary>
        /// Leaves ScheduleType null and passes no sum to the base.
        /// </summary>
        public MissPenalty(Guid id, LocalizableValue name, LocalizableValue notation, LocalizableValue comment) :
            base(id, name, notation, comment)
        {
        }

        public ScheduleType ScheduleType
        {
            get => this.scheduleType;
            set => this.scheduleType = value;
        }
    }
}
