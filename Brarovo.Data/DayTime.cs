/*
 * Stores a time of day as a count of minutes and converts it to a TimeSpan or to an hh:mm string.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("DayTime")]
    public class DayTime {
        private int minutes;

        /// <exclude/>
        protected DayTime() {
        } // constructor

        /// <exclude/>
        public DayTime(int minutes) {
            this.minutes = minutes;
        } // constructor

        #region Properties

        public int Minutes {
            get {
                return minutes;
            }
            set {
                minutes = value;
            }
        } // Minutes

        #endregion

        /// <summary>
        /// Example: 90 minutes gives a TimeSpan of 01:30:00.
        /// </summary>
        public System.TimeSpan ToTimeSpan() {
            return System.TimeSpan.FromMinutes(Minutes);
        }

        public override string ToString() {
            // The hh specifier shows only the hours component, so 1500 minutes (1 day, 1 hour)
            // prints as 01:00 and the day is dropped.
            return ToTimeSpan().ToString("hh\\:mm");
        }

    } // DayTime
} // namespace Brarovo.Data
