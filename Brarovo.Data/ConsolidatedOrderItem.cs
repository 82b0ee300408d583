namespace Brarovo.Data
{
    /// <summary>
    /// A row of a consolidated orders document
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("ConsolidatedOrderItem")]
    public class ConsolidatedOrderItem : Brarovo.Data.AbstractProductWithUnitDocumentItem
    {
        /// <summary>
        /// The consolidated orders document that contains the row
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.ConsolidatedOrderDocument document;
        
        /// <summary>
        /// Descendant class should call parameterless constructor
        /// </summary>
        protected ConsolidatedOrderItem() : 
                base()
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">
        /// The row's id
        /// </param>
        /// <param name="num">
        /// The row's index
        /// </param>
        /// <param name="product">
        /// The tracked product
        /// </param>
        /// <param name="amount">
        /// The tracked product's amount
        /// </param>
        /// <param name="amountUnit">
        /// The tracked product's units
        /// </param>
        /// <param name="document">
        /// The consolidated orders document that contains the row
        /// </param>
        public ConsolidatedOrderItem(System.Guid id, int num, Brarovo.Data.Product product, decimal amount, Brarovo.Data.MeasureUnit amountUnit, Brarovo.Data.ConsolidatedOrderDocument document) : 
                base(id, num, product, amount, amountUnit)
        {
            // The document is not checked for null here; only the Document setter enforces the
            // NotNull rule.
            this.document = document;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">
        /// The row's id
        /// </param>
        /// <param name="product">
        /// The tracked product
        /// </param>
        /// <param name="amount">
        /// The tracked product's amount
        /// </param>
        /// <param name="document">
        /// The consolidated orders document that contains the row
        /// </param>
        public ConsolidatedOrderItem(System.Guid id, Brarovo.Data.Product product, decimal amount, Brarovo.Data.ConsolidatedOrderDocument document) : 
                base(id, product, amount)
        {
            // Unit and row number are left to this base overload.
            this.document = document;
        }
        
        /// <summary>
        /// The consolidated orders document that contains the row
        /// </summary>
        public Brarovo.Data.ConsolidatedOrderDocument Document
        {
            get
            {
                return this.document;
            }
            set
            {
                // Items cannot be cut loose from their document through this property.
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.document = value;
            }
        }
    }
}
