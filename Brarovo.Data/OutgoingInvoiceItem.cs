using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Outgoing invoice item.
    /// </summary>
    [DataClass("OutgoingInvoiceItem")]
    public class OutgoingInvoiceItem : AbstractAssemblyWriteoffOutgoingItem
    {
        /// <summary>
        /// Creates an item of an outgoing invoice document.
        /// </summary>
        /// <remarks>
        /// Although this constructor is protected, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        protected OutgoingInvoiceItem()
        {
        }

        /// <summary>
        /// Creates a document position (e.g., it is the one stored in DB as storetransactions).
        /// When position is created, amountUnit can be used to query balance, and amount is stored
        /// "as is" in storetransactions table of DB for further use in reports
        /// and other logic. In order to achieve correct computations, be sure to set
        /// amountUnit equal to UOM for particular goods (i.e fill the position as advised in
        /// field documentation).
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="num">number of item in database</param>
        /// <param name="product">product</param>
        /// <param name="amount">amount of goods or dish in this document in UOM described in amountUnit</param>
        /// <param name="amountUnit">amount UOM</param>
        /// <param name="invoice">parent document that contains component</param>
        /// <param name="store">store</param>
        /// <param name="code"> </param>
        /// <param name="price">price</param>
        /// <param name="priceWithoutNds">price without NDS</param>
        /// <param name="priceUnit">price measure unit</param>
        /// <param name="sum"></param>
        /// <param name="productSize"> </param>
        /// <param name="amountFactor"> </param>
        public OutgoingInvoiceItem(Guid id, int num, [NotNull]Product product, decimal amount, MeasureUnit amountUnit,
            AbstractInvoiceDocument invoice, Store store, [CanBeNull]String code, [CanBeNull]Nullable<decimal> price, decimal priceWithoutNds, MeasureUnit priceUnit,
            [CanBeNull]Nullable<decimal> sum, ProductSize productSize, decimal amountFactor)
            : base(id, num, product, amount, amountUnit, invoice, store, code, price, priceWithoutNds, priceUnit, sum, productSize, amountFactor)
        {
        }

        /// <summary>
        /// Creates a document position and adds it to the container and its parent is this invoice document (see above).
        /// For the sake of compatibility, sets amountUnit and priceUnit as
        /// UOM of the product (via product.MainUnit).
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="product">product</param>
        /// <param name="amount">amount of goods or dish in this document in UOM, described by product.MainUnit</param>
        /// <param name="invoice">parent document that contains component</param>
        /// <param name="priceWithoutNds">price without NDS</param>
        /// <param name="amountFactor"> </param>
        public OutgoingInvoiceItem(Guid id, [NotNull] Product product, decimal amount, AbstractInvoiceDocument invoice, decimal priceWithoutNds,
            decimal amountFactor) : base(id, product, amount, invoice, priceWithoutNds, amountFactor)
        {
        }
    }
}
