namespace Brarovo.Data
{
    /// <summary>
    /// A data transfer object for document of setting prices for products and/or including products in categories.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PriceListDto")]
    public class PriceListDto : Brarovo.Data.TreeMenuChangeDocumentHeaderDto
    {
        /// <summary>
        /// Prices for products.
        /// </summary>
        private System.Collections.Generic.Dictionary<PriceListItemKeyDto, PriceListItemDto> items;
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected PriceListDto() : 
                base()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// A document id.
        /// </param>
        /// <param name="documentNumber">
        /// A document number.
        /// </param>
        /// <param name="shortName">
        /// A document short name.
        /// </param>
        public PriceListDto(System.Nullable<System.Guid> id, string documentNumber, string shortName) : 
                base(id, documentNumber, shortName)
        {
        }
        
        /// <summary>
        /// Prices for products.
        /// </summary>
        public System.Collections.Generic.Dictionary<PriceListItemKeyDto, PriceListItemDto> Items
        {
            get
            {
                // Starts as null, not empty; readers must check for null before enumerating.
                return this.items;
            }
            set
            {
                // Keys are whole PriceListItemKeyDto objects, so lookups depend on how that type
                // defines equality.
                this.items = value;
            }
        }
    }
}
