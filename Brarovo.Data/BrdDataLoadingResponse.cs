/*
 * Carries customer and street collections together with a nullable local revision for each. The
 * revisions are set by the constructor, and the collections only through their setters.
 */
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BrdDataLoadingResponse")]
	public class BrdDataLoadingResponse
	{
		private long? customersLocalRevision;

		private long? streetsLocalRevision;

		private ICollection<Customer> customers;

		private ICollection<Street> streets;

		protected BrdDataLoadingResponse(){}

	    /// <summary>
	    /// Leaves Customers and Streets null, so readers have to handle null until they are
	    /// assigned.
	    /// </summary>
	    public BrdDataLoadingResponse(long? customersLocalRevision, long? streetsLocalRevision)
	    {
	        this.customersLocalRevision = customersLocalRevision;
	        this.streetsLocalRevision = streetsLocalRevision;
	    }

	    public long? CustomersLocalRevision
	    {
	        get { return customersLocalRevision; }
	        set { customersLocalRevision = value; }
	    }

	    public long? StreetsLocalRevision
	    {
	        get { return streetsLocalRevision; }
	        set { streetsLocalRevision = value; }
	    }

	    /// <summary>
	    /// The setter keeps the given collection itself, not a copy.
	    /// </summary>
	    public ICollection<Customer> Customers
	    {
	        get { return customers; }
	        set { customers = value; }
	    }

	    public ICollection<Street> Streets
	    {
	        get { return streets; }
	        set { streets = value; }
	    }
	}
}
