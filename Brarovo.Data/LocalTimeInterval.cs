/*
 * Holds a begin and an end time as two TimeSpan values, with nothing checking that Begin precedes
 * End or that either value lies within one day.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("LocalTimeInterval")]
    public class LocalTimeInterval {
        private System.TimeSpan begin;
        private System.TimeSpan end;

        /// <exclude/>
        protected LocalTimeInterval() {
        } // constructor

        /// <exclude/>
        public LocalTimeInterval(System.TimeSpan begin, System.TimeSpan end) {
            // Begin later than End is accepted as given, for example 22:00 to 06:00; any wrap past
            // midnight is left to the code that reads the interval.
            this.begin = begin;
            this.end = end;
        } // constructor

        #region Properties

        public System.TimeSpan Begin {
            get {
                return begin;
            }
            set {
                begin = value;
            }
        } // Begin

        public System.TimeSpan End {
            get {
                return end;
            }
            set {
                end = value;
            }
        } // End

        #endregion

    } // LocalTimeInterval
} // namespace Brarovo.Data
