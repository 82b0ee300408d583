/*
 * Holds the identifying combination for a price list item: department, product, optional product
 * size, combo size, combo group and scheduled document id. These match fields on PriceListItem,
 * except that Combo itself is absent here. All properties are read-only, so the values are fixed
 * once a constructor has run.
 */
using Brarovo.Framework.Data;

using System;

namespace Brarovo.Data
{
    [DataClass("PriceListItemKey")]
    public class PriceListItemKey : ProductAwareKey, WithProductSize
    {
        [NotNullField]
        private DepartmentEntity department;
        [NotNullField]
        private Product product;
        private ProductSize productSize;
        private ProductSize comboSize;
        private ComboGroup comboGroup;
        private Guid? scheduledDocumentId;

        protected PriceListItemKey()
        {
        }

        public PriceListItemKey(DepartmentEntity department, Product product, ProductSize productSize, ProductSize comboSize, ComboGroup comboGroup, Guid? scheduledDocumentId)
        {
            this.department = department;
            this.product = product;
            this.productSize = productSize;
            this.comboSize = comboSize;
            this.comboGroup = comboGroup;
            this.scheduledDocumentId = scheduledDocumentId;
        }

        /// <summary>
        /// Sets only department and product, so size, combo size, combo group and scheduled
        /// document id stay null; like the full constructor, it stores department and product
        /// without a null check.
        /// </summary>
        public PriceListItemKey(DepartmentEntity department, Product product)
        {
            this.department = department;
            this.product = product;
        }

        public DepartmentEntity Department
        {
            get { return this.department; }
        }

        public Product Product
        {
            get { return this.product; }
        }

        public ProductSize ProductSize
        {
            get { return this.productSize; }
        }

        public ProductSize ComboSize
        {
            get { return this.comboSize; }
        }

        public ComboGroup ComboGroup
        {
            get { return this.comboGroup; }
        }

        public Guid? ScheduledDocumentId
        {
            get { return this.scheduledDocumentId; }
        }
    }
}
