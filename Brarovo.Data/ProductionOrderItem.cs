/*
 * One line of a ProductionOrderDocument. Beyond the product, amount and unit held by the base
 * item, it keeps a required back-reference to the document, an original amount, a store or
 * franchise store id, a tab name and number, a comment and an optional position.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ProductionOrderItem")]
    public class ProductionOrderItem : AbstractProductWithUnitDocumentItem
    {
        /// <summary>
        /// Required; the Document setter rejects null with ArgumentNullException and keeps the old
        /// value.
        /// </summary>
        [NotNullField]
        private ProductionOrderDocument document;
        /// <summary>
        /// Exposed read-only through AmountOriginal, so only the full constructor can fill it; the
        /// short constructor leaves it null.
        /// </summary>
        private decimal? amountOriginal;
        private Store store;
        private Guid? franchiseStoreId;
        private string tabName;
        /// <summary>
        /// Plain int, so it is 0 when unset, while position is nullable and null when unset.
        /// </summary>
        private int tabNum;
        private string comment;
        private int? position;

        protected ProductionOrderItem()
        {
        }

        /// <summary>
        /// num, product, amount and amountUnit go to the base item and the rest are stored in this
        /// class; franchiseStoreId is not a parameter and starts null.
        /// </summary>
        public ProductionOrderItem(
            Guid id,
            int num,
            Product product,
            decimal amount,
            MeasureUnit amountUnit,
            ProductionOrderDocument document,
            decimal? amountOriginal,
            Store store,
            string tabName,
            int tabNum,
            string comment,
            int? position
        ) : base(id, num, product, amount, amountUnit)
        {
            this.document = document;
            this.amountOriginal = amountOriginal;
            this.store = store;
            this.tabName = tabName;
            this.tabNum = tabNum;
            this.comment = comment;
            this.position = position;
        }

        /// <summary>
        /// Short form that passes only the product and amount to the base; the store, tab name,
        /// comment, position and amountOriginal stay null and tabNum stays 0.
        /// </summary>
        public ProductionOrderItem(
            Guid id,
            Product product,
            decimal amount,
            ProductionOrderDocument document
        ) : base(id, product, amount)
        {
            this.document = document;
        }

        public ProductionOrderDocument Document
        {
            get { return document; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                document = value;
            }
        }

        public decimal? AmountOriginal
        {
            get { return amountOriginal; }
        }

        public Store Store
        {
            get { return store; }
            set { store = value; }
        }

        public Guid? FranchiseStoreId
        {
            get { return franchiseStoreId; }
            set { franchiseStoreId = value; }
        }

        public string TabName
        {
            get { return tabName; }
            set { tabName = value; }
        }

        public int TabNum
        {
            get { return tabNum; }
            set { tabNum = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public int? Position
        {
            get { return position; }
            set { position = value; }
        }
    }
}
