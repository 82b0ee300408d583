/*
 * Outgoing document for a returned invoice that implements ProducerDocument. It adds an optional
 * incoming invoice id and a storeCostAffected flag.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ReturnedInvoice")]
    public class ReturnedInvoice : AbstractOutgoingDocument, ProducerDocument
    {
	    #region Fields declaration

	    private global::System.Nullable<global::System.Guid> incomingInvoiceId;
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private bool storeCostAffected;

	    #endregion

	    /// <summary>
	    /// Marked Obsolete, so C# callers get a warning; the other constructors are meant for code.
	    /// </summary>
	    [global::System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
	    public ReturnedInvoice()
	    {}

	    /// <summary>
	    /// The only constructor that sets incomingInvoiceId. No constructor sets storeCostAffected,
	    /// so it always starts false.
	    /// </summary>
	    public ReturnedInvoice(global::System.Guid id, global::System.DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier, Account revenueAccount, Account revenueDebitAccount, Account accountTo, Account discountsAccount, global::System.Nullable<global::System.Guid> incomingInvoiceId)
		    : base(id, dateIncoming, documentNumber, status, supplier, revenueAccount, revenueDebitAccount, accountTo, discountsAccount)
	    {
		    this.incomingInvoiceId = incomingInvoiceId;
	    }

	    /// <summary>
	    /// Leaves incomingInvoiceId null.
	    /// </summary>
	    public ReturnedInvoice(global::System.Guid id, global::System.DateTime dateIncoming, string documentNumber)
		    : base(id, dateIncoming, documentNumber)
	    {}

	    #region Properties

	    public global::System.Nullable<global::System.Guid> IncomingInvoiceId
	    {
		    get { return this.incomingInvoiceId; }
		    set { this.incomingInvoiceId = value; }
	    }

	    public bool StoreCostAffected
	    {
		    get { return this.storeCostAffected; }
		    set { this.storeCostAffected = value; }
	    }

	    #endregion

	}
}
