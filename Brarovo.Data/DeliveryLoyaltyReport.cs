/*
 * Holds a delivery loyalty report as a list of rows, each with one date's metrics and its
 * per-region order counts.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Report for delivery loyalty
    /// </summary>
    [DataClass("DeliveryLoyaltyReport")]
    public class DeliveryLoyaltyReport
    {
        /// <summary>
        /// Starts null, since nothing here creates the list.
        /// </summary>
        private List<DeliveryLoyaltyReportRow> rows;

        /// <summary>
        /// Rows
        /// </summary>
        public List<DeliveryLoyaltyReportRow> Rows
        {
            get { return rows; }
            set { rows = value; }
        }
    }
}
