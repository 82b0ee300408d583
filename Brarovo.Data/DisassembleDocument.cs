/*
 * A single-product processing document whose body is a list of DisassembleDocumentItem lines. Both
 * constructors pass their arguments to the abstract base, so only the items list belongs to this
 * class.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("DisassembleDocument")]
    public class DisassembleDocument : AbstractSingleProductProcessingDocument
    {
        /// <summary>
        /// Readonly and created empty, so Items is never null. Lines are added to or removed from
        /// the returned list, which has no setter.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private readonly System.Collections.Generic.List<DisassembleDocumentItem> items = new System.Collections.Generic.List<DisassembleDocumentItem>();

        protected DisassembleDocument()
        {
        }

        public DisassembleDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, DocumentStatus status, Store storeFrom, Store storeTo, Product product, System.Nullable<System.Guid> containerId, decimal amount, MeasureUnit amountUnit)
            : base(id, dateIncoming, documentNumber, status, storeFrom, storeTo, product, containerId, amount, amountUnit)
        {
        }

        /// <summary>
        /// Passes only id, date, number, product and amount to the base. The items list starts
        /// empty with either constructor.
        /// </summary>
        public DisassembleDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, Product product, decimal amount)
            : base(id, dateIncoming, documentNumber, product, amount)
        {
        }

        public System.Collections.Generic.List<DisassembleDocumentItem> Items
        {
            get
            {
                return items;
            }
        }
    }
}
