namespace Brarovo.Data
{
    /// <summary>
    /// A data transfer object for price list item.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PriceListItemDto")]
    public class PriceListItemDto
    {
        /// <summary>
        /// An id of the item.
        /// </summary>
        private System.Guid id;
        
        /// <summary>
        /// An id of the document.
        /// </summary>
        private System.Nullable<System.Guid> documentId;
        
        /// <summary>
        /// A beginning date of where the item is valid.
        /// </summary>
        private System.Nullable<System.DateTime> dateFrom;
        
        /// <summary>
        /// An ending date of where the item is valid.
        /// </summary>
        private System.Nullable<System.DateTime> dateTo;
        
        /// <summary>
        /// A new product price. No price will be set for null value.
        /// </summary>
        private System.Nullable<decimal> price;
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category.
        /// </summary>
        private bool included;
        
        /// <summary>
        /// Product prices depending on client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Guid, decimal> pricesForCategories;
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category according to client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Guid, bool> includedForCategories;
        
        /// <summary>
        /// A tax category for a product. This tax category will be added to product.
        /// </summary>
        private Brarovo.Data.CachedSwitchable<Brarovo.Data.TaxCategory> taxCategory;
        
        /// <summary>
        /// Determines whether a product is included in a "flyer program".
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool isFlyerProgram = false;
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected PriceListItemDto() : 
                base()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// An item id.
        /// </param>
        /// <param name="documentId">
        /// A document id.
        /// </param>
        /// <param name="price">
        /// A new product price. No price will be set for null value.
        /// </param>
        /// <param name="included">
        /// Determines whether a product should or should not be included in an "include"-category.
        /// </param>
        /// <param name="taxCategory">
        /// A tax category for a product. This tax category will be added to product.
        /// </param>
        public PriceListItemDto(System.Guid id, System.Nullable<System.Guid> documentId, System.Nullable<decimal> price, bool included, Brarovo.Data.CachedSwitchable<Brarovo.Data.TaxCategory> taxCategory)
        {
            // dateFrom, dateTo and both per-category maps are not set here and stay null.
            this.id = id;
            this.documentId = documentId;
            this.price = price;
            this.included = included;
            this.taxCategory = taxCategory;
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// An item id.
        /// </param>
        public PriceListItemDto(System.Guid id)
        {
            // All other fields keep their defaults: null for the nullable ones and maps, false for
            // the flags.
            this.id = id;
        }
        
        /// <summary>
        /// An id of the item.
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        
        /// <summary>
        /// An id of the document.
        /// </summary>
        public System.Nullable<System.Guid> DocumentId
        {
            get
            {
                return this.documentId;
            }
            set
            {
                this.documentId = value;
            }
        }
        
        /// <summary>
        /// A beginning date of where the item is valid.
        /// </summary>
        public System.Nullable<System.DateTime> DateFrom
        {
            get
            {
                return this.dateFrom;
            }
            set
            {
                this.dateFrom = value;
            }
        }
        
        /// <summary>
        /// An ending date of where the item is valid.
        /// </summary>
        public System.Nullable<System.DateTime> DateTo
        {
            get
            {
                return this.dateTo;
            }
            set
            {
                this.dateTo = value;
            }
        }
        
        /// <summary>
        /// A new product price. No price will be set for null value.
        /// </summary>
        public System.Nullable<decimal> Price
        {
            get
            {
                // Null means no new price; zero is a real price.
                return this.price;
            }
            set
            {
                this.price = value;
            }
        }
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category.
        /// </summary>
        public bool Included
        {
            get
            {
                return this.included;
            }
            set
            {
                this.included = value;
            }
        }
        
        /// <summary>
        /// Product prices depending on client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, decimal> PricesForCategories
        {
            get
            {
                // Keyed by price-category Guid rather than the ClientPriceCategory objects the
                // document item uses; null until assigned, so it is not the same as an empty map.
                return this.pricesForCategories;
            }
            set
            {
                this.pricesForCategories = value;
            }
        }
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category according to client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, bool> IncludedForCategories
        {
            get
            {
                return this.includedForCategories;
            }
            set
            {
                this.includedForCategories = value;
            }
        }
        
        /// <summary>
        /// A tax category for a product. This tax category will be added to product.
        /// </summary>
        public Brarovo.Data.CachedSwitchable<Brarovo.Data.TaxCategory> TaxCategory
        {
            get
            {
                return this.taxCategory;
            }
            set
            {
                this.taxCategory = value;
            }
        }
        
        /// <summary>
        /// Determines whether a product is included in a "flyer program".
        /// </summary>
        public bool IsFlyerProgram
        {
            get
            {
                // Plain bool, unlike the nullable flag on the document item, so a null there turns
                // into false when carried over.
                return this.isFlyerProgram;
            }
            set
            {
                this.isFlyerProgram = value;
            }
        }
    }
}
