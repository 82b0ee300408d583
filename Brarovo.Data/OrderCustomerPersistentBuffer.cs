using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Maintains association between orders and customers independent of OrdersFlow and its lifecycle.
	/// </summary>
	[RootEntity]
	[DataClass("OrderCustomerPersistentBuffer")]
	public class OrderCustomerPersistentBuffer : PersistedEntity
	{
		/// <summary>
		/// Each order maps to exactly one customer; adding the same order id again with Add throws.
		/// </summary>
		[HasDefaultValue, NotNullField]
		private readonly Dictionary<Guid, Guid> customerIds = new Dictionary<Guid, Guid>();
		/// <summary>
		/// Identifiers of customers of corresponding orders.
        /// Keys - identifiers of orders, values - identifiers of customers.
		/// </summary>
		public Dictionary<Guid, Guid> CustomerIds
		{
		    get { return customerIds; }
		}

		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected OrderCustomerPersistentBuffer()
		{
		}

	    /// <summary>
	    /// Constructor of the entity by id.
	    /// </summary>
	    /// <param name="id">Entity id.</param>
	    public OrderCustomerPersistentBuffer(Guid id)
            : base(id)
	    {
	        
	    }
	}
}
