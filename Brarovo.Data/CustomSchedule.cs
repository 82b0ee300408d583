/*
 * Describes one custom schedule as a required CustomScheduleType plus three optional parts: a
 * LocalTimeInterval, a WeekScheduleInfo and a ShiftScheduleInfo. Nothing in the class checks that
 * the filled parts match the chosen type. The type is the only value guarded against null, and
 * only in its setter.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("CustomSchedule")]
    public class CustomSchedule {
        /// <summary>
        /// NotNullFieldAttribute marks the type as required, but only the property setter enforces
        /// it; both public constructors assign the field directly, so a null argument is stored.
        /// </summary>
        [NotNullFieldAttribute]
        private CustomScheduleType customScheduleType;
        private LocalTimeInterval localTimeInterval;
        private WeekScheduleInfo weekScheduleInfo;
        private ShiftScheduleInfo shiftScheduleInfo;

        /// <exclude/>
        protected CustomSchedule() {
        } // constructor

        /// <exclude/>
        public CustomSchedule(CustomScheduleType customScheduleType, LocalTimeInterval localTimeInterval, WeekScheduleInfo weekScheduleInfo, ShiftScheduleInfo shiftScheduleInfo) {
            this.customScheduleType = customScheduleType;
            this.localTimeInterval = localTimeInterval;
            this.weekScheduleInfo = weekScheduleInfo;
            this.shiftScheduleInfo = shiftScheduleInfo;
        } // constructor

        /// <exclude/>
        public CustomSchedule(CustomScheduleType customScheduleType) {
            // Leaves the interval and both schedule infos null; they are set afterwards through
            // their properties as needed.
            this.customScheduleType = customScheduleType;
        } // constructor

        #region Properties

        public CustomScheduleType CustomScheduleType {
            get {
                return customScheduleType;
            }
            set {
                // Rejecting null before the assignment keeps the previous type in place when the
                // throw happens, so the NotNull mark still holds for the object.
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                customScheduleType = value;
            }
        } // CustomScheduleType

        public LocalTimeInterval LocalTimeInterval {
            get {
                return localTimeInterval;
            }
            set {
                localTimeInterval = value;
            }
        } // LocalTimeInterval

        public WeekScheduleInfo WeekScheduleInfo {
            get {
                return weekScheduleInfo;
            }
            set {
                weekScheduleInfo = value;
            }
        } // WeekScheduleInfo

        public ShiftScheduleInfo ShiftScheduleInfo {
            get {
                return shiftScheduleInfo;
            }
            set {
                shiftScheduleInfo = value;
            }
        } // ShiftScheduleInfo

        #endregion

    } // CustomSchedule
} // namespace Brarovo.Data
