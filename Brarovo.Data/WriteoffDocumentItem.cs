/*
 * Represents one line of a WriteoffDocument. The product, amount, unit, size and factor go to the
 * base item, and this class adds the owning document. Both public constructors take the document.
 * The short form passes only product, amount and factor to the base, skipping number, unit and
 * size.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework;

namespace Brarovo.Data
{
    [DataClass("WriteoffDocumentItem")]
    public class WriteoffDocumentItem : AbstractProductsWriteoffDocumentItem
    {
        #region Constructors

        protected WriteoffDocumentItem()
        {
        }

        public WriteoffDocumentItem(Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, ProductSize productSize, decimal amountFactor, WriteoffDocument writeoffDocument) : base(id, num, product, amount, amountUnit, productSize, amountFactor)
        {
            this.writeoffDocument = writeoffDocument;
        }

        public WriteoffDocumentItem(Guid id, Product product, decimal amount, decimal amountFactor, WriteoffDocument writeoffDocument) : base(id, product, amount, amountFactor)
        {
            this.writeoffDocument = writeoffDocument;
        }
        
        #endregion
        
        [NotNullField]
        private WriteoffDocument writeoffDocument;
        public WriteoffDocument WriteoffDocument
        {
            get { return writeoffDocument; }
            set
            {
                // Throws on null, so an item cannot be detached from its document through the
                // setter. The constructors assign the field without this check.
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                writeoffDocument = value;
            }
        }
    }
}
