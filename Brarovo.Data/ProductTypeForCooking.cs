/*
 * Persisted entity with a localizable name that adds one mutable boolean, Def.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.RootEntityAttribute()]
	[global::Brarovo.Framework.Data.DataClassAttribute("ProductTypeForCooking")]
    public class ProductTypeForCooking : LocalizableNamePersistedEntity
    {
	    #region Fields declaration

	    private bool def;

	    #endregion

	    protected ProductTypeForCooking()
	    {}

	    public ProductTypeForCooking(global::System.Guid id, LocalizableValue name, bool def)
		    : base(id, name)
	    {
		    this.def = def;
	    }

	    /// <summary>
	    /// Leaves Def at its default of false; only the other public constructor sets it.
	    /// </summary>
	    public ProductTypeForCooking(global::System.Guid id, LocalizableValue name)
		    : base(id, name)
	    {}

	    #region Properties

	    public bool Def
	    {
		    get { return this.def; }
		    set { this.def = value; }
	    }

	    #endregion

	}
}
