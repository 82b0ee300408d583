namespace Brarovo.Data
{
    /// <summary>
    /// An import item of the consolidated orders
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("ConsolidatedOrder")]
    public class ConsolidatedOrder
    {
        /// <summary>
        /// Storage with the product
        /// </summary>
        private Brarovo.Data.Store storeFrom;
        
        /// <summary>
        /// Storage for which the document was formed
        /// </summary>
        private Brarovo.Data.Store storeTo;
        
        /// <summary>
        /// Product with amount in the units amountUnit
        /// </summary>
        private Brarovo.Data.Product product;
        
        /// <summary>
        /// Product amount in the product's quantity units
        /// </summary>
        private System.Nullable<decimal> amount;
        
        /// <summary>
        /// Container identifier
        /// </summary>
        private System.Nullable<System.Guid> containerId;
        
        /// <summary>
        /// Parameterless constructor for inheritance resolving.
        /// </summary>
        protected ConsolidatedOrder()
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="storeFrom">
        /// Storage with the product
        /// </param>
        /// <param name="storeTo">
        /// Storage for which the document was formed
        /// </param>
        /// <param name="product">
        /// Product with amount in the units amountUnit
        /// </param>
        /// <param name="amount">
        /// Product amount in the product's quantity units
        /// </param>
        /// <param name="containerId">
        /// Container identifier
        /// </param>
        public ConsolidatedOrder(Brarovo.Data.Store storeFrom, Brarovo.Data.Store storeTo, Brarovo.Data.Product product, System.Nullable<decimal> amount, System.Nullable<System.Guid> containerId)
        {
            // No field is checked; any of them, including product, may be null.
            this.storeFrom = storeFrom;
            this.storeTo = storeTo;
            this.product = product;
            this.amount = amount;
            // Null means the order is outside any container.
            this.containerId = containerId;
        }
        
        /// <summary>
        /// Storage with the product
        /// </summary>
        public Brarovo.Data.Store StoreFrom
        {
            get
            {
                return this.storeFrom;
            }
            set
            {
                this.storeFrom = value;
            }
        }
        
        /// <summary>
        /// Storage for which the document was formed
        /// </summary>
        public Brarovo.Data.Store StoreTo
        {
            get
            {
                return this.storeTo;
            }
            set
            {
                this.storeTo = value;
            }
        }
        
        /// <summary>
        /// Product with amount in the units amountUnit
        /// </summary>
        public Brarovo.Data.Product Product
        {
            get
            {
                return this.product;
            }
            set
            {
                this.product = value;
            }
        }
        
        /// <summary>
        /// Product amount in the product's quantity units
        /// </summary>
        public System.Nullable<decimal> Amount
        {
            get
            {
                // Null means no amount was given, which is different from zero.
                return this.amount;
            }
            set
            {
                this.amount = value;
            }
        }
        
        /// <summary>
        /// Container identifier
        /// </summary>
        public System.Nullable<System.Guid> ContainerId
        {
            get
            {
                return this.containerId;
            }
            set
            {
                this.containerId = value;
            }
        }
    }
}
