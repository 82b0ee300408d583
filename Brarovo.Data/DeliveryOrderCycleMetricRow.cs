using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Data object containing time values for delivery order stages.
    /// </summary>
    [DataClass("DeliveryOrderCycleMetricRow")]
    public class DeliveryOrderCycleMetricRow
    {
        private MetricType metricType;
        private decimal? pizzaTime;
        private decimal? cuttingTime;
        private decimal? onShelfTime;
        private decimal? inRestaurantTime;
        private decimal? onTheWayTime;
        private decimal? totalTime;

        /// <summary>
        /// Protected empty constructor for the data framework; all times start null and metricType
        /// holds its default.
        /// </summary>
        protected DeliveryOrderCycleMetricRow() { }

        /// <summary>
        /// Creates instance of DeliveryOrderCycleMetricRow.
        /// </summary>
        /// <param name="metricType">Metric type</param>
        /// <param name="pizzaTime">Average pizza time spent in order.</param>
        /// <param name="cuttingTime">Average pizza cut time spent in order.</param>
        /// <param name="onShelfTime">Average waiting time on shelf before issuing to the courier.</param>
        /// <param name="inRestaurantTime">Average time spent from delivery status "Cooking" to delivery status "Issuing"</param>
        /// <param name="onTheWayTime">Average courier time spent on the way to customer from status "Issuing"</param>
        /// <param name="totalTime">Average total time between statuses "Cooking" and "Closed".</param>
        public DeliveryOrderCycleMetricRow(MetricType metricType, decimal? pizzaTime, decimal? cuttingTime,
                decimal? onShelfTime, decimal? inRestaurantTime, decimal? onTheWayTime, decimal? totalTime)
        {
            // Each stage time is stored exactly as passed; nothing checks that the parts add up to
            // totalTime.
            this.metricType = metricType;
            this.pizzaTime = pizzaTime;
            this.cuttingTime = cuttingTime;
            this.onShelfTime = onShelfTime;
            // inRestaurantTime is stored on its own and is not derived from pizzaTime, cuttingTime
            // and onShelfTime.
            this.inRestaurantTime = inRestaurantTime;
            this.onTheWayTime = onTheWayTime;
            // totalTime is a separate average, so it need not equal inRestaurantTime plus
            // onTheWayTime when averages come from different order sets.
            this.totalTime = totalTime;
        }

        /// <summary>
        /// Metric type based on order date.
        /// </summary>
        public MetricType MetricType
        {
            // A null time in any property means no value for that stage, not zero, and should not
            // be summed as zero.
            get { return metricType; }
            set { metricType = value; }
        }

        /// <summary>
        /// Average pizza time spent in order.
        /// </summary>
        public decimal? PizzaTime
        {
            get { return pizzaTime; }
            set { pizzaTime = value; }
        }

        /// <summary>
        /// Average pizza cut time spent in order.
        /// </summary>
        public decimal? CuttingTime
        {
            get { return cuttingTime; }
            set { cuttingTime = value; }
        }

        /// <summary>
        /// Average waiting time on shelf before issuing to the courier.
        /// </summary>
        public decimal? OnShelfTime
        {
            get { return onShelfTime; }
            set { onShelfTime = value; }
        }

        /// <summary>
        /// Average time spent from delivery status "Cooking" to delivery status "Issuing".
        /// </summary>
        public decimal? InRestaurantTime
        {
            get { return inRestaurantTime; }
            set { inRestaurantTime = value; }
        }

        /// <summary>
        /// Average courier time spent on the way to customer from status "Issuing"
        /// </summary>
        public decimal? OnTheWayTime
        {
            get { return onTheWayTime; }
            set { onTheWayTime = value; }
        }

        /// <summary>
        /// Average total time between statuses "Cooking" and "Closed".
        /// </summary>
        public decimal? TotalTime
        {
            get { return totalTime; }
            set { totalTime = value; }
        }
    }
}
