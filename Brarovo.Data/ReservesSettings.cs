/*
 * Holds reservation timing settings: two durations kept as whole minutes and a default start given
 * as a DayTime.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ReservesSettings")]
    public class ReservesSettings
    {
        private int allowedLateMinutes;
        private int preparedTimeMinutes;
        private DayTime defaultReserveStart;

        public int          AllowedLateMinutes
        {
            get { return allowedLateMinutes; }
            set { allowedLateMinutes = value; }
        }
        public int          PreparedTimeMinutes
        {
            get { return preparedTimeMinutes; }
            set { preparedTimeMinutes = value; }
        }
        public DayTime DefaultReserveStart
        {
            get { return defaultReserveStart; }
            set { defaultReserveStart = value; }
        }

        /// <summary>
        /// Leaves both minute counts at zero and defaultReserveStart at its type's default.
        /// </summary>
        protected ReservesSettings()
        {
        }

        /// <summary>
        /// Values are stored as given: nothing rejects zero or negative minutes.
        /// </summary>
        public ReservesSettings(int allowedLateMinutes, int preparedTimeMinutes, DayTime defaultReserveStart)
        {
            this.allowedLateMinutes = allowedLateMinutes;
            this.preparedTimeMinutes = preparedTimeMinutes;
            this.defaultReserveStart = defaultReserveStart;
        }
    }
}
