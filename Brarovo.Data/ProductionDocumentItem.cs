/*
 * Row of a ProductionDocument that adds a required link to its document to the base write-off
 * item.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ProductionDocumentItem")]
    public class ProductionDocumentItem : AbstractProductsWriteoffDocumentItem
    {
	    #region Fields declaration

	    /// <summary>
	    /// The Document setter rejects null, but the constructors assign their argument directly
	    /// without that check.
	    /// </summary>
	    [global::Brarovo.Framework.Data.NotNullFieldAttribute()]
	    private ProductionDocument document;

	    #endregion

	    protected ProductionDocumentItem()
	    {}

	    public ProductionDocumentItem(global::System.Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, ProductSize productSize, decimal amountFactor, ProductionDocument document)
		    : base(id, num, product, amount, amountUnit, productSize, amountFactor)
	    {
		    this.document = document;
	    }

	    /// <summary>
	    /// Short form without num, amountUnit or productSize; those keep whatever the base
	    /// constructor gives them.
	    /// </summary>
	    public ProductionDocumentItem(global::System.Guid id, Product product, decimal amount, decimal amountFactor, ProductionDocument document)
		    : base(id, product, amount, amountFactor)
	    {
		    this.document = document;
	    }

	    #region Properties

	    public ProductionDocument Document
	    {
		    get { return this.document; }
		    // Throws ArgumentNullException on null. Assigning a document does not add this row to
		    // that document's Items.
		    set 
		    {
			    if (null == value)
			    {
				    throw new global::System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
			    }
			    this.document = value; 
		    }
	    }

	    #endregion

	}
}
