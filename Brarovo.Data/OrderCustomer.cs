/*
 * Ties a customer id to an order id and an order payment event id, with a date, as a serializable
 * data class named "OrderCustomer". All four values are non-nullable and are stored exactly as
 * passed.
 */
namespace Brarovo.Data {
    using System;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Serialization;
    
    
    [DataClassAttribute("OrderCustomer")]
    public class OrderCustomer {
        
        private System.DateTime date;
        
        private System.Guid orderPaymentEventId;
        
        private System.Guid orderId;
        
        private System.Guid customerId;
        
        /// <summary>
        /// Protected and empty, so only subclasses or reflection can create an instance without
        /// supplying the four values.
        /// </summary>
        protected OrderCustomer() {
        }
        
        /// <summary>
        /// The argument order is date, payment event id, order id, customer id; three of these are
        /// Guids, so swapped arguments are not caught by their types.
        /// </summary>
        public OrderCustomer(System.DateTime date, System.Guid orderPaymentEventId, System.Guid orderId, System.Guid customerId) {
            this.date = date;
            this.orderPaymentEventId = orderPaymentEventId;
            this.orderId = orderId;
            this.customerId = customerId;
        }
        
        public System.DateTime Date {
            get {
                return this.date;
            }
            set {
                this.date = value;
            }
        }
        
        public System.Guid OrderPaymentEventId {
            get {
                return this.orderPaymentEventId;
            }
            set {
                this.orderPaymentEventId = value;
            }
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
