namespace Brarovo.Data
{
    /// <summary>
    /// A field of document for consolidation orders
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("ConsolidatedOrderField")]
    public class ConsolidatedOrderField
    {
        /// <summary>
        /// The identifier of the production orders document
        /// </summary>
        private System.Nullable<System.Guid> productionOrderDocumentID;
        
        /// <summary>
        /// Storage with the product
        /// </summary>
        private Brarovo.Data.Store storeFrom;
        
        /// <summary>
        /// Supplier with the product
        /// </summary>
        private Brarovo.Data.User supplierFrom;
        
        /// <summary>
        /// Department which ordered the product
        /// </summary>
        private Brarovo.Data.DepartmentEntity departmentTo;
        
        /// <summary>
        /// Storage to which the product was ordered
        /// </summary>
        private Brarovo.Data.Store storeTo;
        
        /// <summary>
        /// Product with amount in units amountUnit
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.Product product;
        
        /// <summary>
        /// Product amount in product's quantity units
        /// </summary>
        private System.Nullable<decimal> amount;
        
        /// <summary>
        /// Product amount in product's quantity units that is ordered at the moment
        /// </summary>
        private System.Nullable<decimal> amountOriginal;
        
        /// <summary>
        /// Product amount in product's quantity units that a department really has (is got from the service)
        /// </summary>
        private System.Nullable<decimal> realAmount;
        
        /// <summary>
        /// Product amount in product's quantity units that a department should have (calculated depending on service)
        /// </summary>
        private System.Nullable<decimal> remainder;
        
        /// <summary>
        /// Container identifier
        /// </summary>
        private System.Nullable<System.Guid> containerId;
        
        /// <summary>
        /// Container's name
        /// </summary>
        private string tabName;
        
        /// <summary>
        /// Container's number
        /// </summary>
        private int tabNum;
        
        /// <summary>
        /// Container's guid
        /// </summary>
        private System.Nullable<System.Guid> containerGuid;
        
        /// <summary>
        /// Comment
        /// </summary>
        private string comment;
        
        /// <summary>
        /// Position
        /// </summary>
        private System.Nullable<int> position;
        
        /// <summary>
        /// Parameterless constructor for inheritance resolving.
        /// </summary>
        protected ConsolidatedOrderField()
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="productionOrderDocumentID">
        /// The identifier of the production orders document
        /// </param>
        /// <param name="storeFrom">
        /// Storage with the product
        /// </param>
        /// <param name="supplierFrom">
        /// Supplier with the product
        /// </param>
        /// <param name="departmentTo">
        /// Department which ordered the product
        /// </param>
        /// <param name="storeTo">
        /// Storage to which the product was ordered
        /// </param>
        /// <param name="product">
        /// Product with amount in units amountUnit
        /// </param>
        /// <param name="amount">
        /// Product amount in product's quantity units
        /// </param>
        /// <param name="amountOriginal">
        /// Product amount in product's quantity units that is ordered at the moment
        /// </param>
        /// <param name="realAmount">
        /// Product amount in product's quantity units that a department really has (is got from the service)
        /// </param>
        /// <param name="remainder">
        /// Product amount in product's quantity units that a department should have (calculated depending on service)
        /// </param>
        /// <param name="containerId">
        /// Container identifier
        /// </param>
        /// <param name="tabName">
        /// Container's name
        /// </param>
        /// <param name="tabNum">
        /// Container's number
        /// </param>
        /// <param name="containerGuid">
        /// Container's guid
        /// </param>
        /// <param name="comment">
        /// Comment
        /// </param>
        /// <param name="position">
        /// Position
        /// </param>
        public ConsolidatedOrderField(System.Nullable<System.Guid> productionOrderDocumentID, Brarovo.Data.Store storeFrom, Brarovo.Data.User supplierFrom, Brarovo.Data.DepartmentEntity departmentTo, Brarovo.Data.Store storeTo, Brarovo.Data.Product product, System.Nullable<decimal> amount, System.Nullable<decimal> amountOriginal, System.Nullable<decimal> realAmount, System.Nullable<decimal> remainder, System.Nullable<System.Guid> containerId, string tabName, int tabNum, System.Nullable<System.Guid> containerGuid, string comment, System.Nullable<int> position)
        {
            // Only product is marked NotNull, yet no field is checked here; the null check lives
            // in the Product setter alone.
            this.productionOrderDocumentID = productionOrderDocumentID;
            this.storeFrom = storeFrom;
            this.supplierFrom = supplierFrom;
            this.departmentTo = departmentTo;
            this.storeTo = storeTo;
            this.product = product;
            // Amount is the working value; AmountOriginal holds what was ordered, so comparing the
            // two shows whether the order was edited.
            this.amount = amount;
            // Null means no original order, not an order of zero.
            this.amountOriginal = amountOriginal;
            // Reported stock; null means the service returned nothing, not zero stock.
            this.realAmount = realAmount;
            // Target stock level; the gap from RealAmount is what could be ordered, e.g. 10 wanted
            // and 4 held gives 6.
            this.remainder = remainder;
            this.containerId = containerId;
            this.tabName = tabName;
            // tabNum is a plain int, so a field without a container reads 0 rather than null.
            this.tabNum = tabNum;
            // Kept apart from containerId; this class does not make the two equal.
            this.containerGuid = containerGuid;
            this.comment = comment;
            // Null means no position was given.
            this.position = position;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="product">
        /// Product with amount in units amountUnit
        /// </param>
        public ConsolidatedOrderField(Brarovo.Data.Product product)
        {
            // Every other field stays at its default: null, or 0 for tabNum.
            this.product = product;
        }
        
        /// <summary>
        /// The identifier of the production orders document
        /// </summary>
        public System.Nullable<System.Guid> ProductionOrderDocumentID
        {
            get
            {
                return this.productionOrderDocumentID;
            }
            set
            {
                this.productionOrderDocumentID = value;
            }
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
        /// Supplier with the product
        /// </summary>
        public Brarovo.Data.User SupplierFrom
        {
            get
            {
                return this.supplierFrom;
            }
            set
            {
                this.supplierFrom = value;
            }
        }
        
        /// <summary>
        /// Department which ordered the product
        /// </summary>
        public Brarovo.Data.DepartmentEntity DepartmentTo
        {
            get
            {
                return this.departmentTo;
            }
            set
            {
                this.departmentTo = value;
            }
        }
        
        /// <summary>
        /// Storage to which the product was ordered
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
        /// Product with amount in units amountUnit
        /// </summary>
        public Brarovo.Data.Product Product
        {
            get
            {
                return this.product;
            }
            set
            {
                if ((value == null))
                {
                    // Both constructors accept null; only this setter refuses it.
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.product = value;
            }
        }
        
        /// <summary>
        /// Product amount in product's quantity units
        /// </summary>
        public System.Nullable<decimal> Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
            }
        }
        
        /// <summary>
        /// Product amount in product's quantity units that is ordered at the moment
        /// </summary>
        public System.Nullable<decimal> AmountOriginal
        {
            get
            {
                return this.amountOriginal;
            }
            set
            {
                this.amountOriginal = value;
            }
        }
        
        /// <summary>
        /// Product amount in product's quantity units that a department really has (is got from the service)
        /// </summary>
        public System.Nullable<decimal> RealAmount
        {
            get
            {
                return this.realAmount;
            }
            set
            {
                this.realAmount = value;
            }
        }
        
        /// <summary>
        /// Product amount in product's quantity units that a department should have (calculated depending on service)
        /// </summary>
        public System.Nullable<decimal> Remainder
        {
            get
            {
                return this.remainder;
            }
            set
            {
                this.remainder = value;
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
        
        /// <summary>
        /// Container's name
        /// </summary>
        public string TabName
        {
            get
            {
                return this.tabName;
            }
            set
            {
                this.tabName = value;
            }
        }
        
        /// <summary>
        /// Container's number
        /// </summary>
        public int TabNum
        {
            get
            {
                return this.tabNum;
            }
            set
            {
                this.tabNum = value;
            }
        }
        
        /// <summary>
        /// Container's guid
        /// </summary>
        public System.Nullable<System.Guid> ContainerGuid
        {
            get
            {
                return this.containerGuid;
            }
            set
            {
                this.containerGuid = value;
            }
        }
        
        /// <summary>
        /// Comment
        /// </summary>
        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.comment = value;
            }
        }
        
        /// <summary>
        /// Position
        /// </summary>
        public System.Nullable<int> Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }
    }
}
