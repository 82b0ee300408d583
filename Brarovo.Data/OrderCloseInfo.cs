/*
 * Records how one order was closed: an optional order id, a group, an optional change sum, an
 * at-employee-expense flag, a write-off payment item and the cashier. It is a serializable data
 * class named "OrderCloseInfo". Values are stored and returned as given; no property checks its
 * input, so any reference or nullable value may be null.
 */
namespace Brarovo.Data {
    using System;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Serialization;
    
    
    [DataClassAttribute("OrderCloseInfo")]
    public class OrderCloseInfo {
        
        private Nullable<System.Guid> orderId;
        
        private Group group;
        
        private Nullable<decimal> changeSum;
        
        private bool atEmployeeExpense;
        
        private WriteoffPaymentItem writeoffItem;
        
        private User cashier;
        
        /// <summary>
        /// Protected and empty, so outside code must use the full constructor, while subclasses and
        /// reflection can still create a blank instance.
        /// </summary>
        protected OrderCloseInfo() {
        }
        
        /// <summary>
        /// Copies all six arguments as given; orderId and changeSum may be null, and
        /// atEmployeeExpense is the only value that is always a definite true or false.
        /// </summary>
        public OrderCloseInfo(Nullable<System.Guid> orderId, Group group, Nullable<decimal> changeSum, bool atEmployeeExpense, WriteoffPaymentItem writeoffItem, User cashier) {
            this.orderId = orderId;
            this.group = group;
            this.changeSum = changeSum;
            this.atEmployeeExpense = atEmployeeExpense;
            this.writeoffItem = writeoffItem;
            this.cashier = cashier;
        }
        
        public Nullable<System.Guid> OrderId {
            get {
                return this.orderId;
            }
            set {
                this.orderId = value;
            }
        }
        
        public Group Group {
            get {
                return this.group;
            }
            set {
                this.group = value;
            }
        }
        
        public Nullable<decimal> ChangeSum {
            get {
                return this.changeSum;
            }
            set {
                this.changeSum = value;
            }
        }
        
        public bool AtEmployeeExpense {
            get {
                return this.atEmployeeExpense;
            }
            set {
                this.atEmployeeExpense = value;
            }
        }
        
        public WriteoffPaymentItem WriteoffItem {
            get {
                return this.writeoffItem;
            }
            set {
                this.writeoffItem = value;
            }
        }
        
        public User Cashier {
            get {
                return this.cashier;
            }
            set {
                this.cashier = value;
            }
        }
    }
}
