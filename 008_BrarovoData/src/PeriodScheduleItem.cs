/*
 * One period of a schedule: a begin and an end TimeSpan plus the set of weekdays it applies to.
 * Neither constructor fills the set; days are added through DaysOfWeek.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("PeriodScheduleItem")]
    public class PeriodScheduleItem {

        private System.TimeSpan begin;
        private System.TimeSpan end;
        /// <summary>
        /// A HashSet, so adding a day that is already present leaves the set unchanged, and the
        /// order in which days were added is not kept.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Brarovo.Data.WeekDays> daysOfWeek = new HashSet<Brarovo.Data.WeekDays>();

        protected PeriodScheduleItem() {
        }

        public PeriodScheduleItem(System.TimeSpan begin, System.TimeSpan end){
            this.begin = begin;
            this.end = end;
        }

        public System.TimeSpan Begin {
            get {
                return begin;
            }
            set {
                begin = value;
            }
        }
        public System.TimeSpan End {
            get {
                return end;
            }
            set {
                end = value;
            }
        }
        public HashSet<Brarovo.Data.WeekDays> DaysOfWeek {
            get {
                return daysOfWeek;
            }
        }
    }
}
