/*
 * Production document: a write-off document from AbstractProductsWriteoffDocument that owns a list
 * of ProductionDocumentItem rows.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ProductionDocument")]
    public class ProductionDocument : AbstractProductsWriteoffDocument
    {
	    #region Fields declaration

	    /// <summary>
	    /// Readonly and created with the object, so the list reference never changes. Rows are
	    /// added or removed through Items.
	    /// </summary>
	    [global::Brarovo.Framework.Data.NotNullFieldAttribute()]
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private readonly global::System.Collections.Generic.List<ProductionDocumentItem> items = new global::System.Collections.Generic.List<ProductionDocumentItem>();

	    #endregion

	    protected ProductionDocument()
	    {}

	    /// <summary>
	    /// The two public constructors differ only in whether a status is passed to the base.
	    /// </summary>
	    public ProductionDocument(global::System.Guid id, global::System.DateTime dateIncoming, string documentNumber, DocumentStatus status, Store store, Account accountTo)
		    : base(id, dateIncoming, documentNumber, status, store, accountTo)
	    {}

	    public ProductionDocument(global::System.Guid id, global::System.DateTime dateIncoming, string documentNumber, Store store, Account accountTo)
		    : base(id, dateIncoming, documentNumber, store, accountTo)
	    {}

	    #region Properties

	    /// <summary>
	    /// Returns the live list, not a copy. Adding a row here does not set that row's Document,
	    /// so callers link both sides.
	    /// </summary>
	    public global::System.Collections.Generic.List<ProductionDocumentItem> Items
	    {
		    get { return this.items; }
	    }

	    #endregion

	}
}
