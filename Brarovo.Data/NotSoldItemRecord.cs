/*
 * Data record tying a product to a waiter and a department, with a nullable item amount; the
 * public constructor sets only the three references.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[DataClass("NotSoldItemRecord")]
	public class NotSoldItemRecord {
		/// <summary>
		/// Starts at 0 rather than null, so a record built by either constructor reports zero until
		/// ItemAmount is set.
		/// </summary>
		[HasDefaultValue]
		private Decimal? itemAmount = 0;
		private Product product;
		private User waiter;
		private DepartmentEntity department;

		protected NotSoldItemRecord() { }
		public NotSoldItemRecord(Product product, User waiter, DepartmentEntity department) {
			this.product = product;
			this.waiter = waiter;
			this.department = department;
		}

		public Decimal? ItemAmount { get { return itemAmount; } set { itemAmount = value; } }
		public Product Product { get { return product; } set { product = value; } }
		public User Waiter { get { return waiter; } set { waiter = value; } }
		public DepartmentEntity Department { get { return department; } set { department = value; } }
	}
}
