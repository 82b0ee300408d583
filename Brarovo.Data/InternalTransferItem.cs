using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Internal transfer document item.
    /// </summary>
    [DataClass("InternalTransferItem")]
    public class InternalTransferItem : AbstractProductWithUnitDocumentItem
    {
        /// <summary>
        /// The NotNullField contract is checked only in the Transfer setter. Both constructors
        /// assign the field directly without a check.
        /// </summary>
        [NotNullField]
        private InternalTransfer transfer;

        /// <summary>
        /// Creates an item of an internal transfer document.
        /// </summary>
        /// <remarks>
        /// Although this constructor is protected, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        protected InternalTransferItem()
        {
        }

        /// <summary>
        /// Creates a document position (creates an entry in <tt>storetransactions</tt> tables
        /// in Front-Office database) and saves the document to the storage. When position is created,
        /// <code>amountUnit</code> can be used to query balance, and <code>amount</code> is stored
        /// "as is" in <tt>storetransactions</tt> table of Front-Office database for further use in reports
        /// and other logic. Historically this class supported issuing goods in their secondary UOM, however
        /// this feature cannot be used through Front-Office API, therefore you must always fill invoices with
        /// goods using default UOM in scope of Front-Office side.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="num">number to present item in DB</param>
        /// <param name="product">product</param>
        /// <param name="amount">amount of goods or dish in this document in UOM, described by
        ///     <code>product.MainUnit</code></param>
        /// <param name="amountUnit">identifier of transfered UOM</param>
        /// <param name="transfer">parent document that contains component</param>
        public InternalTransferItem(Guid id, int num, [NotNull] Product product, decimal amount, MeasureUnit amountUnit, 
            [NotNull] InternalTransfer transfer) : base(id, num, product, amount, amountUnit)
        {
            // The new item is not added to transfer.Items here, so the back reference and the
            // parent's list have to be kept in step by the caller.
            this.transfer = transfer;
        }
        /// <summary>
        /// Creates a document position (creates an entry in <tt>storetransactions</tt> tables
        /// in Front-Office database) and saves the document to the storage. Creates this item with amountUnit equal
        /// to the product.getMainUnit.
        /// </summary>
        public InternalTransferItem(Guid id, [NotNull] Product product, decimal amount, InternalTransfer transfer)
        : base(id, product, amount)
        {
            // This constructor has no NotNull marker on transfer and no check, so a null parent is
            // accepted and stored.
            this.transfer = transfer;
        }

        /// <summary>
        /// Document that contains this position.
        /// </summary>
        [NotNull]
        public InternalTransfer Transfer
        {
            get { return transfer; }
            set
            {
                // Rejects null on assignment after construction.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                transfer = value;
            }
        }
    }
}
