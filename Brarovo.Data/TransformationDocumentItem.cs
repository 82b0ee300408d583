/*
 * Represents one line of a TransformationDocument. The product and amount belong to the base item.
 * This class adds the owning document, an optional size, an amount factor, a source container and
 * unit, and a target product and container. The long constructor sets all of these, while the
 * short one sets only the document and the factor. The short form leaves size, source unit, target
 * product and both containers null. The Document setter refuses null, so an item keeps its parent
 * once it is assigned through the property.
 */
using System;
using Brarovo.Framework;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TransformationDocumentItem")]
    public class TransformationDocumentItem : AbstractProductDocumentItem, AssemblyWriteoffItem
        , ProductSizeDocumentItem, WithProductSize
    {
        #region Constructors

        protected TransformationDocumentItem()
        {
        }

        /// <summary>
        /// Passes num on to the base item, while the short constructor uses a base overload without
        /// it.
        /// </summary>
        public TransformationDocumentItem(Guid id, int num, Product product, decimal amount, TransformationDocument document, ProductSize productSize, decimal amountFactor, Guid? containerFromId, MeasureUnit amountUnitFrom, Product productTo, Guid? containerToId) : base(id, num, product, amount)
        {
            this.document = document;
            this.productSize = productSize;
            this.amountFactor = amountFactor;
            this.containerFromId = containerFromId;
            this.amountUnitFrom = amountUnitFrom;
            this.productTo = productTo;
            this.containerToId = containerToId;
        }

        public TransformationDocumentItem(Guid id, Product product, decimal amount, TransformationDocument document, decimal amountFactor) : base(id, product, amount)
        {
            this.document = document;
            this.amountFactor = amountFactor;
        }

        #endregion

        /// <summary>
        /// Marked NotNullField. The setter enforces this rule, but the constructors assign the
        /// field directly.
        /// </summary>
        [NotNullField]
        private TransformationDocument document;
        public TransformationDocument Document
        {
            get { return document; }
            set
            {
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                document = value;
            }
        }

        private ProductSize productSize;
        public ProductSize ProductSize
        {
            get { return productSize; }
            set { productSize = value; }
        }

        /// <summary>
        /// A plain decimal, so it is 0 after the protected constructor; both public constructors
        /// require a value.
        /// </summary>
        [HasDefaultValue]
        private decimal amountFactor;
        public decimal AmountFactor
        {
            get { return amountFactor; }
            set { amountFactor = value; }
        }

        /// <summary>
        /// The source and target container ids are nullable and are set independently of ProductTo
        /// and AmountUnitFrom.
        /// </summary>
        private Guid? containerFromId;
        public Guid? ContainerFromId
        {
            get { return containerFromId; }
            set { containerFromId = value; }
        }

        private MeasureUnit amountUnitFrom;
        public MeasureUnit AmountUnitFrom
        {
            get { return amountUnitFrom; }
            set { amountUnitFrom = value; }
        }

        private Product productTo;
        public Product ProductTo
        {
            get { return productTo; }
            set { productTo = value; }
        }

        private Guid? containerToId;
        public Guid? ContainerToId
        {
            get { return containerToId; }
            set { containerToId = value; }
        }
    }
}
