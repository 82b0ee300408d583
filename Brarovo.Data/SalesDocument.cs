/*
 * Sales document derived from AbstractSalesDocument that adds two optional ids of external
 * documents and a nullable banquet flag.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("SalesDocument")]
    public class SalesDocument : AbstractSalesDocument
    {
	    #region Fields declaration

	    /// <summary>
	    /// Both external ids start null, and no constructor sets them; they are filled through the
	    /// properties.
	    /// </summary>
	    private global::System.Nullable<global::System.Guid> externalOutgoingInvoiceId;
	    private global::System.Nullable<global::System.Guid> externalProductionDocumentId;
	    /// <summary>
	    /// The field initializer runs for every constructor, so a new document reads Banquet as
	    /// false rather than null. Null appears only when assigned explicitly.
	    /// </summary>
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private global::System.Nullable<bool> banquet = false;

	    #endregion

	    protected SalesDocument()
	    {}

	    public SalesDocument(global::System.Guid id, global::System.DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier, Account revenueAccount, Account revenueDebitAccount, Account accountTo, Account discountsAccount)
		    : base(id, dateIncoming, documentNumber, status, supplier, revenueAccount, revenueDebitAccount, accountTo, discountsAccount)
	    {}

	    /// <summary>
	    /// Short form that passes only id, date and number to the base, leaving the accounts and
	    /// supplier to its defaults.
	    /// </summary>
	    public SalesDocument(global::System.Guid id, global::System.DateTime dateIncoming, string documentNumber)
		    : base(id, dateIncoming, documentNumber)
	    {}

	    #region Properties

	    public global::System.Nullable<global::System.Guid> ExternalOutgoingInvoiceId
	    {
		    get { return this.externalOutgoingInvoiceId; }
		    set { this.externalOutgoingInvoiceId = value; }
	    }

	    public global::System.Nullable<global::System.Guid> ExternalProductionDocumentId
	    {
		    get { return this.externalProductionDocumentId; }
		    set { this.externalProductionDocumentId = value; }
	    }

	    public global::System.Nullable<bool> Banquet
	    {
		    get { return this.banquet; }
		    set { this.banquet = value; }
	    }

	    #endregion

	}
}
