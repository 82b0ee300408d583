/*
 * A line of a DisassembleDocument: the item base holds the product and amount, and this class adds
 * a reference back to the document and a decimal percentage.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("DisassembleDocumentItem")]
    public class DisassembleDocumentItem : AbstractProductWithUnitDocumentItem
    {
        /// <summary>
        /// Back-reference to the owning document. Setting it, here or in a constructor, does not
        /// add the item to that document's Items list, so callers must update both sides.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        private DisassembleDocument document;

        /// <summary>
        /// A plain decimal defaulting to 0. Nothing bounds it to 0–100 or makes the percentages of
        /// a document's items add up to any total.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private decimal mainProductAmountPercent;

        protected DisassembleDocumentItem()
        {
        }

        public DisassembleDocumentItem(System.Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, DisassembleDocument document, decimal mainProductAmountPercent)
            : base(id, num, product, amount, amountUnit)
        {
            this.document = document;
            this.mainProductAmountPercent = mainProductAmountPercent;
        }

        /// <summary>
        /// Like the longer constructor, but the base receives only id, product and amount, with no
        /// line number or unit.
        /// </summary>
        public DisassembleDocumentItem(System.Guid id, Product product, decimal amount, DisassembleDocument document, decimal mainProductAmountPercent)
            : base(id, product, amount)
        {
            this.document = document;
            this.mainProductAmountPercent = mainProductAmountPercent;
        }

        public DisassembleDocument Document
        {
            get
            {
                return document;
            }
            set
            {
            	if (value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                document = value;
            }
        }

        public decimal MainProductAmountPercent
        {
            get
            {
                return mainProductAmountPercent;
            }
            set
            {
                mainProductAmountPercent = value;
            }
        }
    }
}
