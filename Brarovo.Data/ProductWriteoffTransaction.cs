/*
 * Accounting transaction for a product write-off that adds to AbstractVatTransaction a reference
 * to a ProductWriteoffEvent.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ProductWriteoffTransaction")]
    public class ProductWriteoffTransaction : AbstractVatTransaction
    {
	    #region Fields declaration

	    private ProductWriteoffEvent writeoff;

	    #endregion

	    protected ProductWriteoffTransaction()
	    {}

	    /// <summary>
	    /// Passes everything except writeoff to the base constructor, then stores the event.
	    /// </summary>
	    public ProductWriteoffTransaction(global::System.Guid id, DepartmentEntity department, global::System.DateTime date, ProductSize productSize, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, global::System.Nullable<decimal> sum, string num, global::System.Nullable<global::System.Guid> documentId, global::System.Nullable<global::System.Guid> documentItemId, string comment, global::System.Nullable<global::System.Guid> sessionId, ProductWriteoffEvent writeoff)
		    : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId)
	    {
		    this.writeoff = writeoff;
	    }

	    /// <summary>
	    /// Shorter form that passes only id, date, type and the two transaction parts to the base.
	    /// It leaves writeoff null.
	    /// </summary>
	    public ProductWriteoffTransaction(global::System.Guid id, global::System.DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to)
		    : base(id, date, type, from, to)
	    {}

	    #region Properties

	    /// <summary>
	    /// The setter has no null check, so writeoff can be cleared at any time.
	    /// </summary>
	    public ProductWriteoffEvent Writeoff
	    {
		    get { return this.writeoff; }
		    set { this.writeoff = value; }
	    }

	    #endregion

	}
}
