/*
 * Describes a recurring time window: a begin DayTime, an end DayTime and the weekdays it applies
 * to. The weekday list starts empty and is filled in place. Because it is a List, the same day can
 * appear twice. Begin and End are stored as given, without being compared.
 */
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TimePeakInterval")]
    public class TimePeakInterval
    {
        #region Constructors

        public TimePeakInterval()
        {
        }

        public TimePeakInterval(DayTime begin, DayTime end)
        {
            this.begin = begin;
            this.end = end;
        }
        #endregion

        #region Properties

        private DayTime begin;
        
        private DayTime end;

        /// <summary>
        /// Readonly and initialized, so DaysOfWeek is never null. An empty list means no weekday
        /// has been added yet.
        /// </summary>
        [NotNullField, HasDefaultValue] private readonly List<WeekDays> daysOfWeek = new List<WeekDays>(); 
        #endregion

        #region Public members

        public List<WeekDays> DaysOfWeek {
            get { return daysOfWeek; }
        }

        public DayTime Begin {
            get { return begin; }
            set { begin = value; }
        }

        public DayTime End {
            get { return end; }
            set { end = value; }
        }
        #endregion
    }
}
