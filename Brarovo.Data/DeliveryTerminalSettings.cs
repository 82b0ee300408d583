/*
 * Carries a delivery terminal's average processing times in minutes: one plain int marked obsolete
 * and one nullable int for self-service, both set through the constructor or the properties.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о настройках терминала.
    /// </summary>
    [DataClass("DeliveryTerminalSettings")]
    public class DeliveryTerminalSettings
    {

        /// <summary>
        /// Access mode
        ///   - ReadOnly for field averageDeliveryProcessingTimeInMinutes
        /// </summary>
        [Obsolete("Deprecated in Java code", false)]
        private int averageDeliveryProcessingTimeInMinutes;

        /// <summary>
        /// Access mode
        ///   - ReadOnly for field averageDeliverySelfServiceProcessingTimeInMinutes
        /// </summary>
        private int? averageDeliverySelfServiceProcessingTimeInMinutes;

        /// <summary>
        /// Leaves the obsolete time at 0 and the self-service time null.
        /// </summary>
        protected DeliveryTerminalSettings()
        {
        }

        public DeliveryTerminalSettings(
            int averageDeliveryProcessingTimeInMinutes,
            int? averageDeliverySelfServiceProcessingTimeInMinutes)
        {
            this.averageDeliveryProcessingTimeInMinutes = averageDeliveryProcessingTimeInMinutes;
            this.averageDeliverySelfServiceProcessingTimeInMinutes = averageDeliverySelfServiceProcessingTimeInMinutes;
        }

        /// <summary>
        /// Marked obsolete with error false, so code that uses it gets a compiler warning rather
        /// than an error.
        /// </summary>
        [Obsolete("Deprecated in Java code", false)]
        public int AverageDeliveryProcessingTimeInMinutes
        {
            get { return averageDeliveryProcessingTimeInMinutes; }
            set { averageDeliveryProcessingTimeInMinutes = value; }
        }

        /// <summary>
        /// Null means no self-service time was supplied, which is distinct from a value of zero
        /// minutes.
        /// </summary>
        public int? AverageDeliverySelfServiceProcessingTimeInMinutes
        {
            get { return averageDeliverySelfServiceProcessingTimeInMinutes; }
            set { averageDeliverySelfServiceProcessingTimeInMinutes = value; }
        }
    }
}
