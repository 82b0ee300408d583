/*
 * Describes a custom schedule as a required kind plus three optional detail objects: a single
 * local time interval, a week schedule and a shift schedule. The class does not tie the kind to
 * which detail object is filled in; it only stores what it is given. The kind is the one field
 * marked not-null.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("CustomSchedule")]
    public class CustomSchedule {

        [NotNullField]
        private CustomScheduleType customScheduleType;
        private Brarovo.Data.LocalTimeInterval localTimeInterval;
        private Brarovo.Data.WeekScheduleInfo weekScheduleInfo;
        private Brarovo.Data.ShiftScheduleInfo shiftScheduleInfo;

        protected CustomSchedule() {
        }

        /// <summary>
        /// Stores all four values as given; any of the three detail objects may be null.
        /// </summary>
        public CustomSchedule(CustomScheduleType customScheduleType, Brarovo.Data.LocalTimeInterval localTimeInterval, Brarovo.Data.WeekScheduleInfo weekScheduleInfo, Brarovo.Data.ShiftScheduleInfo shiftScheduleInfo){
            this.customScheduleType = customScheduleType;
            this.localTimeInterval = localTimeInterval;
            this.weekScheduleInfo = weekScheduleInfo;
            this.shiftScheduleInfo = shiftScheduleInfo;
        }

        /// <summary>
        /// Leaves the interval, week and shift details null, to be assigned later through their
        /// setters.
        /// </summary>
        public CustomSchedule(CustomScheduleType customScheduleType) {
            this.customScheduleType = customScheduleType;
        }

        public CustomScheduleType CustomScheduleType {
            get {
                return customScheduleType;
            }
            set {
                // Null is rejected with ArgumentNullException, matching the NotNullField mark on
                // the field.
                if(value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                customScheduleType = value;
            }
        }
        public Brarovo.Data.LocalTimeInterval LocalTimeInterval {
            get {
                return localTimeInterval;
            }
            set {
                localTimeInterval = value;
            }
        }
        public Brarovo.Data.WeekScheduleInfo WeekScheduleInfo {
            get {
                return weekScheduleInfo;
            }
            set {
                weekScheduleInfo = value;
            }
        }
        public Brarovo.Data.ShiftScheduleInfo ShiftScheduleInfo {
            get {
                return shiftScheduleInfo;
            }
            set {
                shiftScheduleInfo = value;
            }
        }
    }
}
