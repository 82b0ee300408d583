/*
 * One ingredient row of an assembly chart: a product and a decimal amount, an optional size and
 * store specification, and an optional link back to the owning chart. The ordered base receives
 * the id and, in the full constructor, a sort weight.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("PreparedAssemblyChartItem")]
	public partial class PreparedAssemblyChartItem : OrderedHibernateEntity {
		private PreparedAssemblyChart assemblyChart;
		[NotNullField()]
		private Product product;
		private StoreSpecificationEntity storeSpecificationEntity;
		private ProductSize productSizeSpecification;
		/// <summary>
		/// Defaults to 0 when unset; no sign or range check is made here.
		/// </summary>
		[HasDefaultValue()]
		private decimal amount;
		
		protected PreparedAssemblyChartItem() {}
		
		/// <summary>
		/// sortWeight is passed together with the id to the ordered base.
		/// </summary>
		public PreparedAssemblyChartItem(Guid id, double sortWeight, PreparedAssemblyChart assemblyChart, Product product, ProductSize productSizeSpecification, decimal amount) : base(id, sortWeight) {
			this.assemblyChart = assemblyChart;
			this.product = product;
			this.productSizeSpecification = productSizeSpecification;
			this.amount = amount;
		}
		
		/// <summary>
		/// Uses the base's id-only constructor and leaves the chart, size and store specification
		/// null.
		/// </summary>
		public PreparedAssemblyChartItem(Guid id, Product product, decimal amount) : base(id) {
			this.product = product;
			this.amount = amount;
		}
		
		public PreparedAssemblyChart AssemblyChart {
			get { return assemblyChart; }
			set { assemblyChart = value; }
		}
		
		public Product Product {
			get { return product; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				product = value;
			}
		}
		
		public StoreSpecificationEntity StoreSpecificationEntity {
			get { return storeSpecificationEntity; }
			set { storeSpecificationEntity = value; }
		}
		
		public ProductSize ProductSizeSpecification {
			get { return productSizeSpecification; }
			set { productSizeSpecification = value; }
		}
		
		public decimal Amount {
			get { return amount; }
			set { amount = value; }
		}
	}
}
