/*
 * Describes one line of the possible-savings report: a product with its group and unit, the amount
 * bought, the average price paid, a supplier with its average price, and the possible saving. The
 * values are fixed by the constructors, because every property is get-only.
 */
namespace Brarovo.Data
{
	using Brarovo.Framework.BaseTypes;
	using Brarovo.Framework.Data;

	/// <summary> Запись в отчете по возможной экономии. 
	/// </summary>
	[DataClass("FoodcostCouldSaveRecord")]
	public partial class FoodcostCouldSaveRecord {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected FoodcostCouldSaveRecord()
			{
		}
		
		/// <summary>
		/// The full form sets every field except currentSuppliers.
		/// </summary>
		public FoodcostCouldSaveRecord(
			Product product, ProductGroup group, MeasureUnit mainUnit, decimal purchaseAmount, decimal averagePurchasePrice, User supplier, decimal supplierAveragePrice, decimal possibleEconomy			) {
			this.product = product;
			this.group = group;
			this.mainUnit = mainUnit;
			this.purchaseAmount = purchaseAmount;
			this.averagePurchasePrice = averagePurchasePrice;
			this.supplier = supplier;
			this.supplierAveragePrice = supplierAveragePrice;
			this.possibleEconomy = possibleEconomy;
		}
		
		/// <summary>
		/// The short form sets only the four figures. Product, group, mainUnit and supplier stay
		/// null, so readers of those properties must allow for null.
		/// </summary>
		public FoodcostCouldSaveRecord(
			decimal purchaseAmount, decimal averagePurchasePrice, decimal supplierAveragePrice, decimal possibleEconomy			) {
			this.purchaseAmount = purchaseAmount;
			this.averagePurchasePrice = averagePurchasePrice;
			this.supplierAveragePrice = supplierAveragePrice;
			this.possibleEconomy = possibleEconomy;
		}

		#region Fields access


		private Product product;

		public Product Product {
			get { return product; }
		}


		private ProductGroup group;

		public ProductGroup Group {
			get { return group; }
		}


		private MeasureUnit mainUnit;

		public MeasureUnit MainUnit {
			get { return mainUnit; }
		}


		/// <summary>
		/// Neither public constructor assigns this field, so it is null after construction. Because
		/// it is a HashSet, duplicate users would collapse into one.
		/// </summary>
		private System.Collections.Generic.HashSet<User> currentSuppliers;

		public System.Collections.Generic.HashSet<User> CurrentSuppliers {
			get { return currentSuppliers; }
		}


		/// <summary>
		/// The decimal fields are 0 after the protected constructor, since it sets nothing; both
		/// public constructors assign all four.
		/// </summary>
		[HasDefaultValue]
		private decimal purchaseAmount;

		public decimal PurchaseAmount {
			get { return purchaseAmount; }
		}


		[HasDefaultValue]
		private decimal averagePurchasePrice;

		public decimal AveragePurchasePrice {
			get { return averagePurchasePrice; }
		}


		private User supplier;

		public User Supplier {
			get { return supplier; }
		}


		[HasDefaultValue]
		private decimal supplierAveragePrice;

		public decimal SupplierAveragePrice {
			get { return supplierAveragePrice; }
		}


		[HasDefaultValue]
		private decimal possibleEconomy;

		public decimal PossibleEconomy {
			get { return possibleEconomy; }
		}

		#endregion

	}
}
