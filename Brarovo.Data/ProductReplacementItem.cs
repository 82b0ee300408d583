/*
 * One line of a ProductReplacementDocument, adding a back-link to its document to the product and
 * amount held by AbstractProductDocumentItem.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка документа записи производства
    /// </summary>
    [DataClass("ProductReplacementItem")]
    public class ProductReplacementItem : AbstractProductDocumentItem
    {
        protected ProductReplacementItem(){}

        /// <summary>
        /// Only sets the back-link. The item is not added to the document's Items list, so adding
        /// it there is a separate step.
        /// </summary>
        public ProductReplacementItem(Guid id, Int32 num, Product product, Decimal amount, ProductReplacementDocument document)
            : base(id, num, product, amount)
        {
            this.document = document;
        }

        public ProductReplacementItem(Guid id, Product product, Decimal amount)
            : base(id, product, amount)
        {
        }

        private ProductReplacementDocument document;

        public ProductReplacementDocument Document
        {
            get { return document; }
            set { document = value; }
        }
    }
}
