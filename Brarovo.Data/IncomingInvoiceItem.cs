using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Incoming invoice item.
    /// </summary>
    [DataClass("IncomingInvoiceItem")]
    public class IncomingInvoiceItem : AbstractInvoiceItem, WithProducer
    {
        // Additional expenses.
        private Nullable<decimal> additionalExpenses;

        // Additional expenses NDS.
        private Nullable<decimal> additionalExpensesNds;

        // Flag for marking additional expenses.
        [HasDefaultValue]
        private bool isAdditionalExpense;

        // Volume specified by the supplier.
        private Nullable<int> orderNum;

        /// <summary>
        /// Nullable reference with no guard in the setter. Neither constructor sets it, so it stays
        /// null until it is assigned.
        /// </summary>
        private User producer;

        /// <summary>
        /// Deprecated supplier product code field used in Java code. Don't use.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private string supCode;

        /// <summary>
        /// Deprecated supplier product name field used in Java code. Don't use.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private string supProductName;

        /// <summary>
        /// Creates an item of an invoice document.
        /// </summary>
        /// <remarks>
        /// Although this constructor is public, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        [Obsolete(
            "Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]
        public IncomingInvoiceItem()
        {
        }

        /// <summary>
        /// Creates a document position (creates an entry in <tt>storetransactions</tt> table
        /// in Front-Office database) and saves the document to the storage. When position is created,
        /// <code>AmountUnit</code> can be used to query balance, and <code>Amount</code> is stored
        /// "as is" in <tt>storetransactions</tt> table of Front-Office database for further use in reports
        /// and other logic. In order to achieve correct computations, be sure to set
        /// <code>AmountUnit</code> equal to UOM for particular goods (i.e. fill the position as advised in
        /// field documentation).
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="num">number of item in database</param>
        /// <param name="product">good or dish</param>
        /// <param name="amount">amount of goods or dish in this document in UOM described in AmountUnit</param>
        /// <param name="amountUnit">amount UOM</param>
        /// <param name="invoice">parent document that contains component</param>
        /// <param name="store">storage of goods</param>
        /// <param name="code"> </param>
        /// <param name="price">goods price</param>
        /// <param name="priceWithoutNds">goods price without NDS</param>
        /// <param name="priceUnit">goods measure of amount</param>
        /// <param name="sum"></param>
        /// <param name="supCode">deprecated field used in Java code, please pass null</param>
        /// <param name="supProductName">deprecated field used in Java code, please pass null</param>
        public IncomingInvoiceItem(Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit,
            AbstractInvoiceDocument invoice, Store store, String code, Nullable<decimal> price, decimal priceWithoutNds,
            MeasureUnit priceUnit, Nullable<decimal> sum, String supCode, String supProductName)
            : base(id, num, product, amount, amountUnit, invoice, store, code, price, priceWithoutNds, priceUnit, sum)
        {
            // These deprecated values are stored only when the full constructor is used; the short
            // constructor leaves both null. Callers are told to pass null here.
            this.supCode = supCode;
            this.supProductName = supProductName;
        }

        /// <summary>
        /// Creates a document position (creates an entry in <tt>storetransactions</tt> table
        /// in Front-Office database) without some optional attributes and saves the document to the storage.
        /// When position is created, <code>AmountUnit</code> is set to all directions as
        /// UOM attribute of the given good or dish (via <code>product.MainUnit</code>),
        /// and <code>Amount</code> is stored "as is" in <tt>storetransactions</tt> table of Front-Office
        /// database for further use in reports and other logic.
        /// This constructor is convenient when positions are filled by good UOM, however in some rare cases
        /// this position must be filled by particular non-default UOM. For instance, firm can sell some good in
        /// multiple packs of 5, 10, 20 etc. In this case it is convenient to fill the invoice item via its secondary
        /// UOM, which describes the pack (through <code>IncomingInvoiceItem</code> constructor with explicit
        /// <code>AmountUnit</code> and <code>PriceUnit</code> parameter); moreover,
        /// it is convenient to use UOM <code>GetPackageMeasureUnit()</code> entity, because
        /// it has the same translatable name as the length of the pack.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="product">product.</param>
        /// <param name="amount">amount of goods or dish in this document in UOM, described <tt>MeasureUnit</tt></param>
        /// <param name="invoice">parent document that contains component</param>
        /// <param name="priceWithoutNds">price of good/dish</param>
        public IncomingInvoiceItem(Guid id, Product product, decimal amount, AbstractInvoiceDocument invoice, decimal priceWithoutNds)
        : base(id, product, amount, invoice, priceWithoutNds)
        {
        }

        /// <summary>
        /// Additional expenses.
        /// </summary>
        public Nullable<decimal> AdditionalExpenses
        {
            get { return additionalExpenses; }
            set
            {
                additionalExpenses = value;
            }
        }

        /// <summary>
        /// Additional expenses NDS in some currency for one unit of amount.
        /// </summary>
        public Nullable<decimal> AdditionalExpensesNds
        {
            get { return additionalExpensesNds; }
            set
            {
                additionalExpensesNds = value;
            }
        }

        /// <summary>
        /// Whether this position represents additional expenses on the purchase. 
        /// </summary>
        public bool IsAdditionalExpense
        {
            get { return isAdditionalExpense; }
            set
            {
                isAdditionalExpense = value;
            }
        }

        /// <summary>
        /// Volume specified by the supplier.
        /// <para/>
        /// Don't use this property - used only for backwards compatibility.
        /// </summary>
        public Nullable<int> OrderNum
        {
            get { return orderNum; }
            set
            {
                orderNum = value;
            }
        }

        /// <summary>
        /// Producer BizUnit.
        /// </summary>
        public User Producer
        {
            get { return producer; }
            set
            {
                producer = value;
            }
        }

        /// <summary>
        /// Deprecated supplier product code.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        public string SupCode
        {
            get { return supCode; }
            set
            {
                supCode = value;
            }
        }

        /// <summary>
        /// Deprecated supplier product name.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        public string SupProductName
        {
            get { return supProductName; }
            set
            {
                supProductName = value;
            }
        }
    }
}
