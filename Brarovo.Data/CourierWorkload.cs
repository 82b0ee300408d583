/*
 * Pairs a courier User with a count of deliveries; the public parameterless constructor leaves the
 * courier null and the count at zero.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CourierWorkload")]
    public class CourierWorkload
    {
        private User courier;

        private int deliveriesCount;

        public CourierWorkload()
        {
        }

        /// <summary>
        /// Stores both values as given, and a negative count is not rejected.
        /// </summary>
        public CourierWorkload(User courier, int deliveriesCount)
        {
            this.courier = courier;
            this.deliveriesCount = deliveriesCount;
        }

        public User Courier
        {
            get { return courier; }
            set { courier = value; }
        }

        public int DeliveriesCount
        {
            get { return deliveriesCount; }
            set { deliveriesCount = value; }
        }
    }
}
