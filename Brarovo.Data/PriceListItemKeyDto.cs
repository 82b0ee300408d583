namespace Brarovo.Data
{
    /// <summary>
    /// A data transfer object for price list item key.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PriceListItemKeyDto")]
    public class PriceListItemKeyDto
    {
        /// <summary>
        /// An id of the department.
        /// </summary>
        private System.Guid departmentId;
        
        /// <summary>
        /// An id of the product.
        /// </summary>
        private System.Guid productId;
        
        /// <summary>
        /// An id of the product size.
        /// </summary>
        private System.Nullable<System.Guid> productSizeId;
        
        /// <summary>
        /// Id of the scheduled document, part of the key. Null marks an item with no schedule, so
        /// the same department, product and size can appear once per schedule plus once without
        /// one.
        /// </summary>
        private System.Nullable<System.Guid> scheduledDocumentId;
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected PriceListItemKeyDto() : 
                base()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="departmentId">
        /// An id of the department.
        /// </param>
        /// <param name="productId">
        /// An id of the product.
        /// </param>
        /// <param name="productSizeId">
        /// An id of the product size.
        /// </param>
        /// <param name="scheduledDocumentId">
        /// An id of the scheduled document.
        /// </param>
        public PriceListItemKeyDto(System.Guid departmentId, System.Guid productId, System.Nullable<System.Guid> productSizeId, System.Nullable<System.Guid> scheduledDocumentId)
        {
            this.departmentId = departmentId;
            this.productId = productId;
            this.productSizeId = productSizeId;
            this.scheduledDocumentId = scheduledDocumentId;
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="departmentId">
        /// An id of the department.
        /// </param>
        /// <param name="productId">
        /// An id of the product.
        /// </param>
        public PriceListItemKeyDto(System.Guid departmentId, System.Guid productId)
        {
            // Size and scheduled-document ids stay null, which names the size-less, unscheduled
            // entry.
            this.departmentId = departmentId;
            this.productId = productId;
        }
        
        /// <summary>
        /// An id of the department.
        /// </summary>
        public System.Guid DepartmentId
        {
            get
            {
                return this.departmentId;
            }
            set
            {
                this.departmentId = value;
            }
        }
        
        /// <summary>
        /// An id of the product.
        /// </summary>
        public System.Guid ProductId
        {
            get
            {
                return this.productId;
            }
            set
            {
                this.productId = value;
            }
        }
        
        /// <summary>
        /// An id of the product size.
        /// </summary>
        public System.Nullable<System.Guid> ProductSizeId
        {
            get
            {
                return this.productSizeId;
            }
            set
            {
                this.productSizeId = value;
            }
        }
        
        /// <summary>
        /// Nullable; null is a valid key part and differs from any document id.
        /// </summary>
        public System.Nullable<System.Guid> ScheduledDocumentId
        {
            get
            {
                return this.scheduledDocumentId;
            }
            set
            {
                this.scheduledDocumentId = value;
            }
        }
    }
}
