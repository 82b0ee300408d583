namespace Brarovo.Data
{
    /// <summary>
    /// Document item containing product price and availability settings.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("TreeMenuChangeDocumentItem")]
    public class TreeMenuChangeDocumentItem : Brarovo.Framework.Data.Entity, WithProductSize
    {
        /// <summary>
        /// A document that contains the item.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.TreeMenuChangeDocument document;
        
        /// <summary>
        /// An ordering number.
        /// </summary>
        private int num;
        
        /// <summary>
        /// A product.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.Product product;
        
        /// <summary>
        /// A product size. If null, a product has no size.
        /// </summary>
        private Brarovo.Data.ProductSize productSize;
        
        /// <summary>
        /// A combo that contains a product. Null if there is no combo.
        /// </summary>
        private Brarovo.Data.Combo combo;
        
        /// <summary>
        /// A size of a combo that contains a product.
        /// </summary>
        private Brarovo.Data.ProductSize comboSize;
        
        /// <summary>
        /// A combo group that contains a product. Null if there is no combo.
        /// </summary>
        private Brarovo.Data.ComboGroup comboGroup;
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category.
        /// </summary>
        private bool including;
        
        /// <summary>
        /// A new product price. No price will be set for null value.
        /// </summary>
        private System.Nullable<decimal> newPrice;
        
        /// <summary>
        /// A tax category for a product. This tax category will be added to product.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.CachedSwitchable<Brarovo.Data.TaxCategory> taxCategory;
        
        /// <summary>
        /// Project in kitchen manager where product will be cooked. Null if product shouldn't be cooking.
        /// </summary>
        private Brarovo.Data.CookingPlaceType cookingPlaceType;
        
        /// <summary>
        /// Departments where price is valid.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private readonly System.Collections.Generic.HashSet<DepartmentEntity> departments = new System.Collections.Generic.HashSet<DepartmentEntity>();
        
        /// <summary>
        /// Defines if a product is in the scope of the day dish program, which is why it can be informally referred to as a "dish of a day".
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private System.Nullable<bool> isDishOfDay = false;
        
        /// <summary>
        /// Determines whether a product is included in a "flyer program".
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private System.Nullable<bool> isFlyerProgram = false;
        
        /// <summary>
        /// Product prices depending on client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private readonly System.Collections.Generic.Dictionary<ClientPriceCategory, decimal> pricesForCategories = new System.Collections.Generic.Dictionary<ClientPriceCategory, decimal>();
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category according to client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private readonly System.Collections.Generic.Dictionary<ClientPriceCategory, bool> includeForCategories = new System.Collections.Generic.Dictionary<ClientPriceCategory, bool>();
        
        /// <summary>
        /// Id of the container containing this item.
        /// </summary>
        private System.Nullable<System.Guid> containerId;
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected TreeMenuChangeDocumentItem() : 
                base()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// An item id.
        /// </param>
        /// <param name="document">
        /// A document that contains the item.
        /// </param>
        /// <param name="num">
        /// An ordering number.
        /// </param>
        /// <param name="product">
        /// A product.
        /// </param>
        /// <param name="productSize">
        /// A product size. If null, a product has no sizes.
        /// </param>
        /// <param name="combo">
        /// A combo that contains the product. It's null if there is no combo.
        /// </param>
        /// <param name="comboSize">
        /// A size of a combo that contains the product. It's null if a combo has no sizes.
        /// </param>
        /// <param name="comboGroup">
        /// A combo group that contains the product. It's null if there is no combo.
        /// </param>
        /// <param name="including">
        /// Determines whether a product should or should not be included in an "include"-category.
        /// </param>
        /// <param name="newPrice">
        /// A new product price. No price will be set for null value.
        /// </param>
        /// <param name="taxCategory">
        /// A tax category for a product. This tax category will be added to product.
        /// </param>
        /// <param name="cookingPlaceType">
        /// Project in kitchen manager where product will be cooking.
        /// </param>
        public TreeMenuChangeDocumentItem(System.Guid id, Brarovo.Data.TreeMenuChangeDocument document, int num, Brarovo.Data.Product product, Brarovo.Data.ProductSize productSize, Brarovo.Data.Combo combo, Brarovo.Data.ProductSize comboSize, Brarovo.Data.ComboGroup comboGroup, bool including, System.Nullable<decimal> newPrice, Brarovo.Data.CachedSwitchable<Brarovo.Data.TaxCategory> taxCategory, Brarovo.Data.CookingPlaceType cookingPlaceType) : 
                base(id)
        {
            // No null checks here, although document, product and taxCategory are marked NotNull;
            // only the property setters enforce that rule.
            this.document = document;
            // Num is only stored; nothing in this class keeps it unique or in step with the item's
            // place in the document's Items list.
            this.num = num;
            this.product = product;
            this.productSize = productSize;
            this.combo = combo;
            this.comboSize = comboSize;
            this.comboGroup = comboGroup;
            this.including = including;
            // Null means the price is left as it is, while zero is a real price of zero.
            this.newPrice = newPrice;
            // Null is accepted here, although the TaxCategory setter rejects it.
            this.taxCategory = taxCategory;
            this.cookingPlaceType = cookingPlaceType;
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// An item id.
        /// </param>
        /// <param name="document">
        /// A document that contains the item.
        /// </param>
        /// <param name="product">
        /// A product.
        /// </param>
        /// <param name="taxCategory">
        /// A tax category for a product.
        /// </param>
        public TreeMenuChangeDocumentItem(System.Guid id, Brarovo.Data.TreeMenuChangeDocument document, Brarovo.Data.Product product, Brarovo.Data.CachedSwitchable<Brarovo.Data.TaxCategory> taxCategory) : 
                base(id)
        {
            // Num stays 0, sizes, combo fields and cooking place stay null, and including stays
            // false; set them through the properties afterwards.
            this.document = document;
            this.product = product;
            this.taxCategory = taxCategory;
        }
        
        /// <summary>
        /// A document that contains the item.
        /// </summary>
        public Brarovo.Data.TreeMenuChangeDocument Document
        {
            get
            {
                return this.document;
            }
            set
            {
                // The setter rejects null even though both constructors accept it.
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.document = value;
            }
        }
        
        /// <summary>
        /// An ordering number.
        /// </summary>
        public int Num
        {
            get
            {
                return this.num;
            }
            set
            {
                this.num = value;
            }
        }
        
        /// <summary>
        /// Departments where price is valid.
        /// </summary>
        public System.Collections.Generic.HashSet<DepartmentEntity> Departments
        {
            get
            {
                // Per-item department scope, separate from the document's own Departments set; the
                // live set is returned for editing in place.
                return this.departments;
            }
        }
        
        /// <summary>
        /// A product.
        /// </summary>
        public Brarovo.Data.Product Product
        {
            get
            {
                return this.product;
            }
            set
            {
                // Product is the one field an item can never lose once assigned through this
                // property.
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.product = value;
            }
        }
        
        /// <summary>
        /// A product size. If null, a product has no size.
        /// </summary>
        public Brarovo.Data.ProductSize ProductSize
        {
            get
            {
                return this.productSize;
            }
            set
            {
                this.productSize = value;
            }
        }
        
        /// <summary>
        /// A combo that contains a product. Null if there is no combo.
        /// </summary>
        public Brarovo.Data.Combo Combo
        {
            get
            {
                return this.combo;
            }
            set
            {
                this.combo = value;
            }
        }
        
        /// <summary>
        /// A size of a combo that contains a product.
        /// </summary>
        public Brarovo.Data.ProductSize ComboSize
        {
            get
            {
                return this.comboSize;
            }
            set
            {
                this.comboSize = value;
            }
        }
        
        /// <summary>
        /// A combo group that contains a product. Null if there is no combo.
        /// </summary>
        public Brarovo.Data.ComboGroup ComboGroup
        {
            get
            {
                return this.comboGroup;
            }
            set
            {
                this.comboGroup = value;
            }
        }
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category.
        /// </summary>
        public bool Including
        {
            get
            {
                return this.including;
            }
            set
            {
                this.including = value;
            }
        }
        
        /// <summary>
        /// A new product price. No price will be set for null value.
        /// </summary>
        public System.Nullable<decimal> NewPrice
        {
            get
            {
                return this.newPrice;
            }
            set
            {
                this.newPrice = value;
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
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.taxCategory = value;
            }
        }
        
        /// <summary>
        /// Project in kitchen manager where product will be cooking. Null if product shouldn't be cooking.
        /// </summary>
        public Brarovo.Data.CookingPlaceType CookingPlaceType
        {
            get
            {
                return this.cookingPlaceType;
            }
            set
            {
                this.cookingPlaceType = value;
            }
        }
        
        /// <summary>
        /// Defines if a product is in the scope of the day dish program, which is why it can be informally referred to as a "dish of a day".
        /// </summary>
        public System.Nullable<bool> IsDishOfDay
        {
            get
            {
                // Three states: true, false and null; it defaults to false, so null appears only
                // if set explicitly.
                return this.isDishOfDay;
            }
            set
            {
                this.isDishOfDay = value;
            }
        }
        
        /// <summary>
        /// Determines whether a product is included in a "flyer program".
        /// </summary>
        public System.Nullable<bool> IsFlyerProgram
        {
            get
            {
                return this.isFlyerProgram;
            }
            set
            {
                this.isFlyerProgram = value;
            }
        }
        
        /// <summary>
        /// Product prices depending on client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        public System.Collections.Generic.Dictionary<ClientPriceCategory, decimal> PricesForCategories
        {
            get
            {
                // Keyed by ClientPriceCategory objects, so lookups depend on that type's equality;
                // the transfer object keys the same data by Guid instead.
                return this.pricesForCategories;
            }
        }
        
        /// <summary>
        /// Determines whether a product should or should not be included in an "include"-category according to client's price category. Identifiers of categories are ids of price categories that exist in the system.
        /// </summary>
        public System.Collections.Generic.Dictionary<ClientPriceCategory, bool> IncludeForCategories
        {
            get
            {
                // A category missing here has no entry of its own; how that falls back to
                // Including is decided by the caller.
                return this.includeForCategories;
            }
        }
        
        /// <summary>
        /// Id of the container containing this item.
        /// </summary>
        public System.Nullable<System.Guid> ContainerId
        {
            get
            {
                // Null when the item belongs to no container.
                return this.containerId;
            }
            set
            {
                this.containerId = value;
            }
        }
    }
}
