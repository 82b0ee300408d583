namespace Brarovo.Data
{
    /// <summary>
    /// Statuses of consolidation orders
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("ConsolidatedOrderStatus")]
    public class ConsolidatedOrderStatus
    {
        /// <summary>
        /// Quantity ordered
        /// </summary>
        private System.Nullable<decimal> orderedPercent;
        
        /// <summary>
        /// Quantity ready for shipment
        /// </summary>
        private System.Nullable<decimal> readyForShipmentPercent;
        
        /// <summary>
        /// Quantity shipped
        /// </summary>
        private System.Nullable<decimal> shippedPercent;
        
        /// <summary>
        /// Quantity received
        /// </summary>
        private System.Nullable<decimal> receivedPercent;
        
        /// <summary>
        /// Parameterless constructor for inheritance resolving.
        /// </summary>
        protected ConsolidatedOrderStatus()
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="orderedPercent">
        /// Quantity ordered
        /// </param>
        /// <param name="readyForShipmentPercent">
        /// Quantity ready for shipment
        /// </param>
        /// <param name="shippedPercent">
        /// Quantity shipped
        /// </param>
        /// <param name="receivedPercent">
        /// Quantity received
        /// </param>
        public ConsolidatedOrderStatus(System.Nullable<decimal> orderedPercent, System.Nullable<decimal> readyForShipmentPercent, System.Nullable<decimal> shippedPercent, System.Nullable<decimal> receivedPercent)
        {
            // Each value may be null for "not known", separately from zero.
            this.orderedPercent = orderedPercent;
            this.readyForShipmentPercent = readyForShipmentPercent;
            this.shippedPercent = shippedPercent;
            this.receivedPercent = receivedPercent;
        }
        
        /// <summary>
        /// Quantity ordered
        /// </summary>
        public System.Nullable<decimal> OrderedPercent
        {
            get
            {
                // Stored as given; nothing here keeps it within 0–100 or orders it against the
                // other stages.
                return this.orderedPercent;
            }
            set
            {
                this.orderedPercent = value;
            }
        }
        
        /// <summary>
        /// Quantity ready for shipment
        /// </summary>
        public System.Nullable<decimal> ReadyForShipmentPercent
        {
            get
            {
                return this.readyForShipmentPercent;
            }
            set
            {
                this.readyForShipmentPercent = value;
            }
        }
        
        /// <summary>
        /// Quantity shipped
        /// </summary>
        public System.Nullable<decimal> ShippedPercent
        {
            get
            {
                return this.shippedPercent;
            }
            set
            {
                this.shippedPercent = value;
            }
        }
        
        /// <summary>
        /// Quantity received
        /// </summary>
        public System.Nullable<decimal> ReceivedPercent
        {
            get
            {
                return this.receivedPercent;
            }
            set
            {
                this.receivedPercent = value;
            }
        }
    }
}
