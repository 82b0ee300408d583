/*
 * Carries four nullable revision numbers, two for customers and two for streets, with each plain
 * revision held as an int and each local revision as a long. All four are settable, and the local
 * pair matches the two local revision fields of BrdDataLoadingResponse.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BrdDataLoadingRequest")]
	public class BrdDataLoadingRequest
	{
		private int? customersRevision;

		private long? customersLocalRevision;

		private int? streetsRevision;

		private long? streetsLocalRevision;

		/// <summary>
		/// Leaves all four revisions null, so the setters are then the only way to fill them.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BrdDataLoadingRequest(){}

	    /// <summary>
	    /// Stores each argument as given, and null is accepted for any of them.
	    /// </summary>
	    public BrdDataLoadingRequest(int? customersRevision, long? customersLocalRevision, int? streetsRevision, long? streetsLocalRevision)
	    {
	        this.customersRevision = customersRevision;
	        this.customersLocalRevision = customersLocalRevision;
	        this.streetsRevision = streetsRevision;
	        this.streetsLocalRevision = streetsLocalRevision;
	    }

	    public int? CustomersRevision
	    {
	        get { return customersRevision; }
	        set { customersRevision = value; }
	    }

	    public long? CustomersLocalRevision
	    {
	        get { return customersLocalRevision; }
	        set { customersLocalRevision = value; }
	    }

	    public int? StreetsRevision
	    {
	        get { return streetsRevision; }
	        set { streetsRevision = value; }
	    }

	    public long? StreetsLocalRevision
	    {
	        get { return streetsLocalRevision; }
	        set { streetsLocalRevision = value; }
	    }
	}
}
