/*
 * Defines a local tax configured per department: whether it is active in each one, its percent for
 * each department and product category pair, the account it posts to, the order types it covers
 * and which other local taxes it includes. The three maps are created with the object and exposed
 * without setters, so callers fill them in place instead of replacing them. Account is the one
 * value taken at construction, and its setter rejects null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///LocalTax. Начала
	///</summary>
	[RootEntity]
	[DataClass("LocalTax")]
	public class LocalTax : LocalizableNamePersistedEntity {
		private HashSet<OrderType> orderTypes;
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<Department, bool> isActiveByDepartment = new Dictionary<Department, bool>();
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<DepartmentProductCategoryKey, decimal> percentByCategoryByDepartment = new Dictionary<DepartmentProductCategoryKey, decimal>();
		[NotNullField]
		private Account account;
		[HasDefaultValue]
		private bool includeDishVatInCalculationBase;
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<LocalTax, bool> includedLocalTaxes = new Dictionary<LocalTax, bool>();
		[HasDefaultValue]
		private bool includedInPrice;
		private TaxCategory taxCategory;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public LocalTax() {}

		public LocalTax(Guid id, LocalizableValue name, Account account) : base(id, name) {
			this.account = account;
		}

		public Dictionary<Department, bool> IsActiveByDepartment {
			get { return isActiveByDepartment; }
		}

		public HashSet<OrderType> OrderTypes {
			get { return orderTypes; }
			set { orderTypes = value; }
		}

		public Dictionary<DepartmentProductCategoryKey, decimal> PercentByCategoryByDepartment {
			get { return percentByCategoryByDepartment; }
		}

		public Account Account {
			get { return account; }
			set {
				if (value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				account = value;
			}
		}

		public bool IncludeDishVatInCalculationBase {
			get { return includeDishVatInCalculationBase; }
			set { includeDishVatInCalculationBase = value; }
		}

		public Dictionary<LocalTax, bool> IncludedLocalTaxes {
			get { return includedLocalTaxes; }
		}

		public bool IncludedInPrice {
			get { return includedInPrice; }
			set { includedInPrice = value; }
		}

		public TaxCategory TaxCategory {
			get { return taxCategory; }
			set { taxCategory = value; }
		}
	}
}
