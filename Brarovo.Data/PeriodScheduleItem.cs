/*
 * Describes one schedule period: a begin and an end TimeSpan applied to a set of WeekDays. The day
 * set starts empty and is changed in place through DaysOfWeek. Because it is a HashSet, adding the
 * same day instance twice keeps a single entry.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("PeriodScheduleItem")]
    public class PeriodScheduleItem
    {
        private System.TimeSpan begin;
        private System.TimeSpan end;

        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private readonly HashSet<WeekDays> daysOfWeek = new HashSet<WeekDays>();

        /// <exclude/>
        protected PeriodScheduleItem() { } // constructor

        /// <exclude/>
        public PeriodScheduleItem(System.TimeSpan begin, System.TimeSpan end) {
            // Begin and End are stored without an ordering check; days are not a constructor
            // parameter, so DaysOfWeek stays empty until the caller fills it.
            this.begin = begin;
            this.end = end;
        } // constructor

        #region Properties

        public System.TimeSpan Begin {
            get { return begin; }
            set { begin = value; }
        } // Begin

        public System.TimeSpan End {
            get { return end; }
            set { end = value; }
        } // End

        public HashSet<WeekDays> DaysOfWeek {
            get {
                return daysOfWeek;
            }
        } // DaysOfWeek

        #endregion

    } // PeriodScheduleItem
} // namespace Brarovo.Data
