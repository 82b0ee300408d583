using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// A position in a document on returning some goods by a firm to another supplier who bought these goods earlier
    /// (e.g. goods are to some degree defective and were reforwarded by the firm to its customers,
    /// but customers returned them to the firm because of defects/expiration/etc.). This document is mostly a
    /// composition of an outgoing and incoming invoice.
    /// <para/>
    /// You cannot save non-abstract subclasses of this class, because it is an entity only in database, while
    /// there exist several mutually exclusive entities in the database derived from this class.
    /// </summary>
    [DataClass("IncomingReturnedInvoiceItem")]
    public class IncomingReturnedInvoiceItem : AbstractInvoiceItem, WithProducer, AssemblyWriteoffItem,
        ProductSizeDocumentItem, WithProductSize, WithSplitVat
    {
        private User producer;

        /// <summary>
        /// The default is zero. The short constructor sets incomePrice, incomeSum and amountFactor
        /// but leaves productSize null.
        /// </summary>
        [HasDefaultValue]
        private decimal incomePrice;

        [HasDefaultValue]
        private decimal incomeSum;

        private ProductSize productSize;

        /// <summary>
        /// The default is zero, so an item created without a factor carries 0, not 1. Any code that
        /// multiplies or divides by it needs to handle zero.
        /// </summary>
        [HasDefaultValue]
        private decimal amountFactor;

        [HasDefaultValue]
        private bool splitVat;

        /// <summary>
        /// Five fixed slots rather than a collection. Each one is nullable on its own, and none is
        /// required before another.
        /// </summary>
        private LocalTaxInfo localTaxInfo1;
        private LocalTaxInfo localTaxInfo2;
        private LocalTaxInfo localTaxInfo3;
        private LocalTaxInfo localTaxInfo4;
        private LocalTaxInfo localTaxInfo5;

        /// <summary>
        /// Creates a position in a returning document. This constructor is not public, because some derived
        /// classes have constructors which allow to create objects of these classes. Use a derived class in your
        /// application instead of this base class.
        /// </summary>
        protected IncomingReturnedInvoiceItem()
        {
        }

        /// <summary>
        /// Creates a document position for returning document.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="num">number of item in database</param>
        /// <param name="product">product</param>
        /// <param name="amount">good's (or dish's) amount</param>
        /// <param name="invoice">invoice to which this composition items belongs</param>
        /// <param name="amountUnit">measure unit of amount</param>
        /// <param name="store">storage where compositions items belong</param>
        /// <param name="code"> </param>
        /// <param name="price">price</param>
        /// <param name="priceWithoutNds">price without NDS</param>
        /// <param name="priceUnit">priceUnit</param>
        /// <param name="sum"></param>
        /// <param name="incomePrice"> </param>
        /// <param name="incomeSum"> </param>
        /// <param name="productSize"> </param>
        /// <param name="amountFactor"> </param>
        public IncomingReturnedInvoiceItem(Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit,
            AbstractInvoiceDocument invoice,
            Store store, String code, Nullable<decimal> price, decimal priceWithoutNds, MeasureUnit priceUnit,
            Nullable<decimal> sum, decimal incomePrice, decimal incomeSum, ProductSize productSize, decimal amountFactor)
            : base(id, num, product, amount, amountUnit, invoice, store, code, price, priceWithoutNds, priceUnit, sum)
        {
            // The base constructor runs first and fills the shared item fields. This constructor
            // then adds only the income and size values.
            this.incomePrice = incomePrice;
            this.incomeSum = incomeSum;
            this.productSize = productSize;
            this.amountFactor = amountFactor;
        }

        /// <summary>
        /// Creates a position in a returning document without some optional attributes.
        /// For the sake of compatibility, sets store from parent document.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="product">product</param>
        /// <param name="amount">good's (or dish's) amount</param>
        /// <param name="invoice">invoice to which this composition items belongs</param>
        /// <param name="priceWithoutNds">price without NDS</param>
        /// <param name="incomePrice"> </param>
        /// <param name="incomeSum"> </param>
        /// <param name="amountFactor"> </param>
        public IncomingReturnedInvoiceItem(Guid id, Product product, decimal amount,
            AbstractInvoiceDocument invoice,
            decimal priceWithoutNds, decimal incomePrice, decimal incomeSum, decimal amountFactor)
            : base(id, product, amount, invoice, priceWithoutNds)
        {
            // The short form has no productSize parameter, so ProductSize stays null here.
            this.incomePrice = incomePrice;
            this.incomeSum = incomeSum;
            this.amountFactor = amountFactor;
        }

        /// <summary>
        /// Good and dich producer {UserType.SUPPLIER}.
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
        /// Income price that jave been used for the calculation of the actual price.
        /// </summary>
        public decimal IncomePrice
        {
            get { return incomePrice; }
            set
            {
                incomePrice = value;
            }
        }

        /// <summary>
        /// Income sum that jave been used for the calculation of the actual sum.
        /// </summary>
        public decimal IncomeSum
        {
            get { return incomeSum; }
            set
            {
                incomeSum = value;
            }
        }

        /// <summary>
        /// The size of product.
        /// </summary>
        public ProductSize ProductSize
        {
            get { return productSize; }
            set
            {
                productSize = value;
            }
        }

        /// <summary>
        /// Amount factor relative to <code>Product.GetAmountFactor</code> (if relevant).
        /// </summary>
        public decimal AmountFactor
        {
            get { return amountFactor; }
            set
            {
                amountFactor = value;
            }
        }

        /// <summary>
        /// Whether VAT rate was calculated separately.
        /// </summary>
        public bool SplitVat
        {
            get { return splitVat; }
            set
            {
                splitVat = value;
            }
        }

        /// <summary>
        /// Local tax 1.
        /// </summary>
        public LocalTaxInfo LocalTaxInfo1
        {
            get { return localTaxInfo1; }
            set
            {
                localTaxInfo1 = value;
            }
        }

        /// <summary>
        /// Local tax 2.
        /// </summary>
        public LocalTaxInfo LocalTaxInfo2
        {
            get { return localTaxInfo2; }
            set
            {
                localTaxInfo2 = value;
            }
        }

        /// <summary>
        /// Local tax 3.
        /// </summary>
        public LocalTaxInfo LocalTaxInfo3
        {
            get { return localTaxInfo3; }
            set
            {
                localTaxInfo3 = value;
            }
        }

        /// <summary>
        /// Local tax 4.
        /// </summary>
        public LocalTaxInfo LocalTaxInfo4
        {
            get { return localTaxInfo4; }
            set
            {
                localTaxInfo4 = value;
            }
        }

        /// <summary>
        /// Local tax 5.
        /// </summary>
        public LocalTaxInfo LocalTaxInfo5
        {
            get { return localTaxInfo5; }
            set
            {
                localTaxInfo5 = value;
            }
        }
    }
}
