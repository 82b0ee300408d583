/*
 * Row of a returned invoice that extends AbstractInvoiceItem and implements WithProducer, adding
 * an optional producer and a nullable income price.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ReturnedInvoiceItem")]
    public class ReturnedInvoiceItem : AbstractInvoiceItem, WithProducer
    {
	    #region Fields declaration

	    private User producer;
	    private global::System.Nullable<decimal> incomePrice;

	    #endregion

	    /// <summary>
	    /// Marked Obsolete, so C# callers get a warning; prefer the constructors that take
	    /// arguments.
	    /// </summary>
	    [global::System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
	    public ReturnedInvoiceItem()
	    {}

	    /// <summary>
	    /// Neither constructor sets producer or incomePrice; both start null and are filled through
	    /// the properties.
	    /// </summary>
	    public ReturnedInvoiceItem(global::System.Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, AbstractInvoiceDocument invoice, Store store, string code, global::System.Nullable<decimal> price, decimal priceWithoutNds, MeasureUnit priceUnit, global::System.Nullable<decimal> sum)
		    : base(id, num, product, amount, amountUnit, invoice, store, code, price, priceWithoutNds, priceUnit, sum)
	    {}

	    public ReturnedInvoiceItem(global::System.Guid id, Product product, decimal amount, AbstractInvoiceDocument invoice, decimal priceWithoutNds)
		    : base(id, product, amount, invoice, priceWithoutNds)
	    {}

	    #region Properties

	    public User Producer
	    {
		    get { return this.producer; }
		    set { this.producer = value; }
	    }

	    /// <summary>
	    /// Nullable, so an unknown income price stays distinct from a price of 0.
	    /// </summary>
	    public global::System.Nullable<decimal> IncomePrice
	    {
		    get { return this.incomePrice; }
		    set { this.incomePrice = value; }
	    }

	    #endregion

	}
}
