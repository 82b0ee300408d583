/*
 * Groups a terminal's kitchen workload list and courier workload list with a courier count and a
 * peak flag.
 */
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("DeliveryTerminalWorkload")]
    public class DeliveryTerminalWorkload
    {
        private List<KitchenWorkload> kitchenWorkload;

        private List<CourierWorkload> courierWorkload;

        private int couriersCount;

        private bool isTimePeak;

        public DeliveryTerminalWorkload()
        {
        }

        /// <summary>
        /// Sets only the count and the flag, so both lists stay null until their setters are
        /// called.
        /// </summary>
        public DeliveryTerminalWorkload(int couriersCount, bool isTimePeak)
        {
            this.couriersCount = couriersCount;
            this.isTimePeak = isTimePeak;
        }

        public List<KitchenWorkload> KitchenWorkload
        {
            get { return kitchenWorkload; }
            set { kitchenWorkload = value; }
        }

        public List<CourierWorkload> CourierWorkload
        {
            get { return courierWorkload; }
            set { courierWorkload = value; }
        }

        /// <summary>
        /// Stored separately rather than derived from the size of CourierWorkload, so the two can
        /// differ.
        /// </summary>
        public int CouriersCount
        {
            get { return couriersCount; }
            set { couriersCount = value; }
        }

        public bool IsTimePeak
        {
            get { return isTimePeak; }
            set { isTimePeak = value; }
        }
    }
}
