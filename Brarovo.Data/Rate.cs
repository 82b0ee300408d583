/*
 * Links a service Product to a set of RateInterval entries.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("Rate")]
    public class Rate
    {
	    #region Fields declaration

	    [global::Brarovo.Framework.Data.NotNullFieldAttribute()]
	    private Product serviceRate;
	    [global::Brarovo.Framework.Data.NotNullFieldAttribute()]
	    [global::Brarovo.Framework.Data.HasDefaultValueAttribute()]
	    private readonly global::System.Collections.Generic.HashSet<RateInterval> intervals = new global::System.Collections.Generic.HashSet<RateInterval>();

	    #endregion

	    protected Rate()
	    {}

	    public Rate(Product serviceRate)
	    {
		    this.serviceRate = serviceRate;
	    }

	    #region Properties

	    public global::System.Collections.Generic.HashSet<RateInterval> Intervals
	    {
		    get { return this.intervals; }
	    }

	    public Product ServiceRate
	    {
		    get { return this.serviceRate; }
		    // Rejects null, while the public constructor stores its argument unchecked.
		    set 
		    {
			    if (null == value)
			    {
				    throw new global::System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
			    }
			    this.serviceRate = value; 
		    }
	    }

	    #endregion

	}
}
