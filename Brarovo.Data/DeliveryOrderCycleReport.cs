using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// Report for delivery order cycle
    /// </summary>
    [DataClass("DeliveryOrderCycleReport")]
    public class DeliveryOrderCycleReport
    {
        private List<DeliveryOrderCycleMetricRow> rows;

        /// <summary>
        /// Rows
        /// </summary>
        public List<DeliveryOrderCycleMetricRow> Rows
        {
            // Rows is null until assigned; a report with no rows may be null rather than an empty
            // list.
            get { return rows; }
            set { rows = value; }
        }
    }
}
