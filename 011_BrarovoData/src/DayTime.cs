using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    /// <summary>
    /// A time of day given as a count of minutes, e.g. 90 means 01:30.
    /// </summary>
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

    } // DayTime
} // namespace Brarovo.Data
