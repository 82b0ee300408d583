/*
 * Holds two optional durations in minutes, one for courier delivery and one for self-service, both
 * stored as nullable longs.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TerminalDeliveryDuration")]
    public class TerminalDeliveryDuration
    {
        private long? courierDeliveryDurationInMinutes;

        private long? selfServiceDeliveryDurationInMinutes;

        /// <summary>
        /// Leaves both durations null, so readers have to check HasValue before using them.
        /// </summary>
        public TerminalDeliveryDuration()
        {
        }

        /// <summary>
        /// Stores both values as given, so null stays null, and makes no range check.
        /// </summary>
        public TerminalDeliveryDuration(long? courierDeliveryDurationInMinutes, long? selfServiceDeliveryDurationInMinutes)
        {
            this.courierDeliveryDurationInMinutes = courierDeliveryDurationInMinutes;
            this.selfServiceDeliveryDurationInMinutes = selfServiceDeliveryDurationInMinutes;
        }

        public long? CourierDeliveryDurationInMinutes
        {
            get { return courierDeliveryDurationInMinutes; }
            set { courierDeliveryDurationInMinutes = value; }
        }

        public long? SelfServiceDeliveryDurationInMinutes
        {
            get { return selfServiceDeliveryDurationInMinutes; }
            set { selfServiceDeliveryDurationInMinutes = value; }
        }
    }
}
