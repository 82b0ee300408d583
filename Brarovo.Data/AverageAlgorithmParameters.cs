/*
 * Mutable holder for the settings of an average-sales calculation: an optional calculation period,
 * two day counts and a flag for banquet orders, filled either all at once by the full constructor
 * or field by field through the setters.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Параметры расчета товара по средней продаже.
    /// </summary>
    [DataClass("AverageAlgorithmParameters")]
    public class AverageAlgorithmParameters
    {
        private DateTime? calculationPeriodFrom;
        private DateTime? calculationPeriodTo;
        private int deliveryDays;
        private int estimatedDays;
        private bool includeBanquetOrders;

        /// <summary>
        /// Leaves both period bounds null, both day counts at 0 and the banquet flag false.
        /// </summary>
        public AverageAlgorithmParameters()
        {
        }

        /// <summary>
        /// Copies each argument into its field as given; no range check is done, so zero or
        /// negative day counts and a period whose start follows its end are stored unchanged.
        /// </summary>
        public AverageAlgorithmParameters(DateTime? calculationPeriodFrom, DateTime? calculationPeriodTo, int deliveryDays, int estimatedDays, bool includeBanquetOrders)
        {
            this.calculationPeriodFrom = calculationPeriodFrom;
            this.calculationPeriodTo = calculationPeriodTo;
            this.deliveryDays = deliveryDays;
            this.estimatedDays = estimatedDays;
            this.includeBanquetOrders = includeBanquetOrders;
        }

        public DateTime? CalculationPeriodFrom
        {
            get { return calculationPeriodFrom; }
            set { calculationPeriodFrom = value; }
        }

        public DateTime? CalculationPeriodTo
        {
            get { return calculationPeriodTo; }
            set { calculationPeriodTo = value; }
        }

        public int DeliveryDays
        {
            get { return deliveryDays; }
            set { deliveryDays = value; }
        }

        public int EstimatedDays
        {
            get { return estimatedDays; }
            set { estimatedDays = value; }
        }

        public bool IncludeBanquetOrders
        {
            get { return includeBanquetOrders; }
            set { includeBanquetOrders = value; }
        }
    }
}
