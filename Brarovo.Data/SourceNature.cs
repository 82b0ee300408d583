/*
 * Root persisted entity with four string attributes: a code, a two-letter code, a three-letter
 * code and a name.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.RootEntityAttribute()]
	[global::Brarovo.Framework.Data.DataClassAttribute("SourceNature")]
    public class SourceNature : global::Brarovo.Framework.Data.PersistedEntity
    {
	    #region Fields declaration

	    /// <summary>
	    /// Each string starts empty rather than null, but the setters accept null, so readers
	    /// should still allow for it.
	    /// </summary>
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private string code = "";
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private string twoLettersCode = "";
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private string threeLettersCode = "";
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private string name = "";

	    #endregion

	    protected SourceNature()
	    {}

	    /// <summary>
	    /// Sets only the id; the strings keep their empty defaults.
	    /// </summary>
	    public SourceNature(global::System.Guid id)
		    : base(id)
	    {}

	    #region Properties

	    public string Code
	    {
		    get { return this.code; }
		    set { this.code = value; }
	    }

	    /// <summary>
	    /// There is no length check: TwoLettersCode accepts "ABC", and ThreeLettersCode accepts
	    /// "AB".
	    /// </summary>
	    public string TwoLettersCode
	    {
		    get { return this.twoLettersCode; }
		    set { this.twoLettersCode = value; }
	    }

	    public string ThreeLettersCode
	    {
		    get { return this.threeLettersCode; }
		    set { this.threeLettersCode = value; }
	    }

	    public string Name
	    {
		    get { return this.name; }
		    set { this.name = value; }
	    }

	    #endregion

	}
}
