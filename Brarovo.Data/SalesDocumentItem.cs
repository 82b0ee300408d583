/*
 * Sales document row that extends AbstractAssemblyWriteoffOutgoingItem and implements
 * WithSplitVat. It adds a splitVat flag and five independent LocalTaxInfo slots.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("SalesDocumentItem")]
    public class SalesDocumentItem : AbstractAssemblyWriteoffOutgoingItem, WithSplitVat
    {
	    #region Fields declaration

	    /// <summary>
	    /// Starts false, and no constructor sets it.
	    /// </summary>
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private bool splitVat;
	    /// <summary>
	    /// Five fixed slots rather than a collection. Each is null until set, and nothing enforces
	    /// filling them in order, so slot 3 can hold a value while slot 1 is null.
	    /// </summary>
	    private LocalTaxInfo localTaxInfo1;
	    private LocalTaxInfo localTaxInfo2;
	    private LocalTaxInfo localTaxInfo3;
	    private LocalTaxInfo localTaxInfo4;
	    private LocalTaxInfo localTaxInfo5;

	    #endregion

	    protected SalesDocumentItem()
	    {}

	    /// <summary>
	    /// Forwards every argument to the base and sets none of the fields declared here.
	    /// </summary>
	    public SalesDocumentItem(global::System.Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, AbstractInvoiceDocument invoice, Store store, string code, global::System.Nullable<decimal> price, decimal priceWithoutNds, MeasureUnit priceUnit, global::System.Nullable<decimal> sum, ProductSize productSize, decimal amountFactor)
		    : base(id, num, product, amount, amountUnit, invoice, store, code, price, priceWithoutNds, priceUnit, sum, productSize, amountFactor)
	    {}

	    /// <summary>
	    /// Short form that omits num, amountUnit, store, code, price, priceUnit, sum and
	    /// productSize; it passes only id, product, amount, invoice, priceWithoutNds and
	    /// amountFactor.
	    /// </summary>
	    public SalesDocumentItem(global::System.Guid id, Product product, decimal amount, AbstractInvoiceDocument invoice, decimal priceWithoutNds, decimal amountFactor)
		    : base(id, product, amount, invoice, priceWithoutNds, amountFactor)
	    {}

	    #region Properties

	    public bool SplitVat
	    {
		    get { return this.splitVat; }
		    set { this.splitVat = value; }
	    }

	    public LocalTaxInfo LocalTaxInfo1
	    {
		    get { return this.localTaxInfo1; }
		    set { this.localTaxInfo1 = value; }
	    }

	    public LocalTaxInfo LocalTaxInfo2
	    {
		    get { return this.localTaxInfo2; }
		    set { this.localTaxInfo2 = value; }
	    }

	    public LocalTaxInfo LocalTaxInfo3
	    {
		    get { return this.localTaxInfo3; }
		    set { this.localTaxInfo3 = value; }
	    }

	    public LocalTaxInfo LocalTaxInfo4
	    {
		    get { return this.localTaxInfo4; }
		    set { this.localTaxInfo4 = value; }
	    }

	    public LocalTaxInfo LocalTaxInfo5
	    {
		    get { return this.localTaxInfo5; }
		    set { this.localTaxInfo5 = value; }
	    }

	    #endregion

	}
}
