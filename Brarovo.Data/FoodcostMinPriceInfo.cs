/*
 * Records one lowest price found for a product: the product and the supplier's product, the
 * supplier, the price, an optional container id, the date, and whether the price came from an
 * invoice. Unlike the savings record, every property here has a setter, so the object can be
 * filled after construction.
 */
namespace Brarovo.Data
{
	using System;
	
	using Brarovo.Framework.BaseTypes;
	using Brarovo.Framework.Data;

	/// <summary> Самая выгодная цена товара.
	/// </summary>
	[DataClass("FoodcostMinPriceInfo")]
	public partial class FoodcostMinPriceInfo {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected FoodcostMinPriceInfo()
			{
		}
		
		public FoodcostMinPriceInfo(
			Product product, Product supplierProduct, User supplier, decimal price, System.Nullable<System.Guid> containerId, DateTime date, bool isFromInvoice			) {
			this.product = product;
			this.supplierProduct = supplierProduct;
			this.supplier = supplier;
			this.price = price;
			this.containerId = containerId;
			this.date = date;
			this.isFromInvoice = isFromInvoice;
		}
		
		/// <summary>
		/// Sets only price and date. The three references and containerId stay null, and
		/// isFromInvoice stays false.
		/// </summary>
		public FoodcostMinPriceInfo(
			decimal price, DateTime date			) {
			this.price = price;
			this.date = date;
		}

		#region Fields access


		private Product product;

		public Product Product {
			get { return product; }
			set { product = value; }
		}


		private Product supplierProduct;

		public Product SupplierProduct {
			get { return supplierProduct; }
			set { supplierProduct = value; }
		}


		private User supplier;

		public User Supplier {
			get { return supplier; }
			set { supplier = value; }
		}


		[HasDefaultValue]
		private decimal price;

		public decimal Price {
			get { return price; }
			set { price = value; }
		}


		/// <summary>
		/// This is a nullable Guid, so null is a valid stored value.
		/// </summary>
		private System.Nullable<System.Guid> containerId;

		public System.Nullable<System.Guid> ContainerId {
			get { return containerId; }
			set { containerId = value; }
		}


		/// <summary>
		/// The date is non-nullable, so after the protected constructor it holds default(DateTime),
		/// 1 January of year 1, rather than null.
		/// </summary>
		private DateTime date;

		public DateTime Date {
			get { return date; }
			set { date = value; }
		}


		private bool isFromInvoice;

		public bool IsFromInvoice {
			get { return isFromInvoice; }
			set { isFromInvoice = value; }
		}

		#endregion

	}
}
