/*
 * Record of one purchase line: product, document, supplier and store references plus prices, VAT
 * figures, amount and optional deviations from a supplier price. The full constructor sets all
 * eighteen fields; the short one sets only the date, document id and the five non-nullable money
 * fields, leaving references, document number and every nullable figure null. No value is computed
 * here, so the deviation and VAT fields hold whatever the caller passes, and nothing ties Sum to
 * Price times Amount.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[DataClass("PurchasingReportRecord")]
	public class PurchasingReportRecord {
		private Product product;
		private DateTime date;
		private string documentNumber;
		private Guid documentId;
		private User supplier;
		private Product supplierProduct;
		private Store store;
		/// <summary>
		/// The non-nullable decimals marked HasDefaultValue start at 0, so a record from the
		/// protected constructor has zero prices, sums and amount rather than missing values.
		/// </summary>
		[HasDefaultValue]
		private decimal price;
		[HasDefaultValue]
		private decimal priceWithoutVat;
		/// <summary>
		/// Nullable, unlike the price and sum fields, so a record can lack a container id and any
		/// supplier price or deviation figures.
		/// </summary>
		private Guid? containerId;
		private decimal? supplierPrice;
		private decimal? deviation;
		private decimal? deviationPercent;
		private decimal? deviationWithoutVat;
		private decimal? deviationPercentWithoutVat;
		[HasDefaultValue]
		private decimal sum;
		[HasDefaultValue]
		private decimal vatSum;
		[HasDefaultValue]
		private decimal amount;

		protected PurchasingReportRecord() {}
		public PurchasingReportRecord(Product product, DateTime date, string documentNumber, Guid documentId, User supplier, Product supplierProduct, Store store, decimal price, decimal priceWithoutVat, Guid? containerId, decimal? supplierPrice, decimal? deviation, decimal? deviationPercent, decimal? deviationWithoutVat, decimal? deviationPercentWithoutVat, decimal sum, decimal vatSum, decimal amount) {
			this.product = product;
			this.date = date;
			this.documentNumber = documentNumber;
			this.documentId = documentId;
			this.supplier = supplier;
			this.supplierProduct = supplierProduct;
			this.store = store;
			this.price = price;
			this.priceWithoutVat = priceWithoutVat;
			this.containerId = containerId;
			this.supplierPrice = supplierPrice;
			this.deviation = deviation;
			this.deviationPercent = deviationPercent;
			this.deviationWithoutVat = deviationWithoutVat;
			this.deviationPercentWithoutVat = deviationPercentWithoutVat;
			this.sum = sum;
			this.vatSum = vatSum;
			this.amount = amount;
		}

		/// <summary>
		/// Gives a record with no product, supplier, supplier product, store or document number, so
		/// code reading such records must allow those references to be null.
		/// </summary>
		public PurchasingReportRecord(DateTime date, Guid documentId, decimal price, decimal priceWithoutVat, decimal sum, decimal vatSum, decimal amount) {
			this.date = date;
			this.documentId = documentId;
			this.price = price;
			this.priceWithoutVat = priceWithoutVat;
			this.sum = sum;
			this.vatSum = vatSum;
			this.amount = amount;
		}
		
		public Product Product { get { return product; } set { product = value; } }

		public DateTime Date { get { return date; } set { date = value; } }

		public string DocumentNumber { get { return documentNumber; } set { documentNumber = value; } }

		public Guid DocumentId { get { return documentId; } set { documentId = value; } }

		public User Supplier { get { return supplier; } set { supplier = value; } }

		public Product SupplierProduct { get { return supplierProduct; } set { supplierProduct = value; } }

		public Store Store { get { return store; } set { store = value; } }

		public decimal Price { get { return price; } set { price = value; } }

		public decimal PriceWithoutVat { get { return priceWithoutVat; } set { priceWithoutVat = value; } }

		public Guid? ContainerId { get { return containerId; } set { containerId = value; } }

		public decimal? SupplierPrice { get { return supplierPrice; } set { supplierPrice = value; } }

		public decimal? Deviation { get { return deviation; } set { deviation = value; } }

		public decimal? DeviationPercent { get { return deviationPercent; } set { deviationPercent = value; } }

		public decimal? DeviationWithoutVat { get { return deviationWithoutVat; } set { deviationWithoutVat = value; } }

		public decimal? DeviationPercentWithoutVat { get { return deviationPercentWithoutVat; } set { deviationPercentWithoutVat = value; } }

		public decimal Sum { get { return sum; } set { sum = value; } }

		public decimal VatSum { get { return vatSum; } set { vatSum = value; } }

		public decimal Amount { get { return amount; } set { amount = value; } }
	}
}
