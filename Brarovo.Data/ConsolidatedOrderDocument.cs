namespace Brarovo.Data
{
    /// <summary>
    /// Document for consolidation orders
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("ConsolidatedOrderDocument")]
    public class ConsolidatedOrderDocument : Brarovo.Data.AbstractDocument
    {
        /// <summary>
        /// A store to which all orders from the other departments are consolidated
        /// </summary>
        private Brarovo.Data.DepartmentEntity departmentTo;
        
        /// <summary>
        /// The date when the amounts has been changed
        /// </summary>
        private System.Nullable<System.DateTime> dateChangedAmounts;
        
        /// <summary>
        /// Aggregated orders
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private readonly System.Collections.Generic.List<Brarovo.Data.ConsolidatedOrderItem> items = new System.Collections.Generic.List<Brarovo.Data.ConsolidatedOrderItem>();
        
        /// <summary>
        /// Parameterless constructor for inheritance resolving.
        /// </summary>
        protected ConsolidatedOrderDocument() : 
                base()
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">
        /// Document's identifier.
        /// </param>
        /// <param name="dateIncoming">
        /// Document's import date.
        /// </param>
        /// <param name="documentNumber">
        /// Document number.
        /// </param>
        /// <param name="status">
        /// Document's status.
        /// </param>
        /// <param name="departmentTo">
        /// A store to which all orders from the other departments are consolidated
        /// </param>
        public ConsolidatedOrderDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, Brarovo.Data.DocumentStatus status, Brarovo.Data.DepartmentEntity departmentTo) : 
                base(id, dateIncoming, documentNumber, status)
        {
            // The second constructor leaves departmentTo null, so readers must allow for a
            // document with no target.
            this.departmentTo = departmentTo;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">
        /// Document's identifier.
        /// </param>
        /// <param name="dateIncoming">
        /// Document's import date.
        /// </param>
        /// <param name="documentNumber">
        /// Document number.
        /// </param>
        public ConsolidatedOrderDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber) : 
                base(id, dateIncoming, documentNumber)
        {
        }
        
        /// <summary>
        /// A store to which all orders from the other departments are consolidated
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
        /// The date when the amounts has been changed
        /// </summary>
        public System.Nullable<System.DateTime> DateChangedAmounts
        {
            get
            {
                return this.dateChangedAmounts;
            }
            set
            {
                // Stays null until amounts are first changed.
                this.dateChangedAmounts = value;
            }
        }
        
        /// <summary>
        /// Aggregated orders
        /// </summary>
        public System.Collections.Generic.List<Brarovo.Data.ConsolidatedOrderItem> Items
        {
            get
            {
                // The live list is returned and there is no setter; each item's Document is
                // expected to point back to this document, though nothing here checks it.
                return this.items;
            }
        }
    }
}
