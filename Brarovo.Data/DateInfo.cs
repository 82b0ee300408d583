/*
 * Holds a calendar date as three separate integers with no range or validity check, so values such
 * as month 13 or day 31 in February are stored as given.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("DateInfo")]
    public class DateInfo {
        private int year;
        private int month;
        private int day;

        /// <exclude/>
        protected DateInfo() {
        } // constructor

        /// <exclude/>
        public DateInfo(int year, int month, int day) {
            // Because day is not tied to month here, passing these values to new DateTime(Year,
            // Month, Day) throws ArgumentOutOfRangeException for combinations this class accepts.
            this.year = year;
            this.month = month;
            this.day = day;
        } // constructor

        #region Properties

        public int Year {
            get {
                return year;
            }
            set {
                year = value;
            }
        } // Year

        public int Month {
            get {
                return month;
            }
            set {
                month = value;
            }
        } // Month

        public int Day {
            get {
                return day;
            }
            set {
                day = value;
            }
        } // Day

        #endregion

    } // DateInfo
} // namespace Brarovo.Data
