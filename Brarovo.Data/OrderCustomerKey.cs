/*
 * Pairs an order id with a customer id as a serializable data class named "OrderCustomerKey",
 * carrying the same two Guids as OrderCustomer but without its date or payment event id.
 */
namespace Brarovo.Data {
    using System;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Serialization;
    
    
    [DataClassAttribute("OrderCustomerKey")]
    public class OrderCustomerKey {
        
        private System.Guid orderId;
        
        private System.Guid customerId;
        
        protected OrderCustomerKey() {
        }
        
        /// <summary>
        /// The order id comes first; both arguments are Guids, so passing them in reverse order is
        /// not caught by the types.
        /// </summary>
        public OrderCustomerKey(System.Guid orderId, System.Guid customerId) {
            this.orderId = orderId;
            this.customerId = customerId;
        }
        
        public System.Guid OrderId {
            get {
                return this.orderId;
            }
            set {
                this.orderId = value;
            }
        }
        
        public System.Guid CustomerId {
            get {
                return this.customerId;
            }
            set {
                this.customerId = value;
            }
        }
    }
}
