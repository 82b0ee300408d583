/*
 * Dated, keyed assembly chart for one product. It lists the ingredient rows and holds optional
 * strategies for writeoff and product-size assembly, plus an optional direct-writeoff store. Each
 * PreparedAssemblyChartItem has its own AssemblyChart link, and adding a row to Items leaves that
 * link as it was.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("PreparedAssemblyChart")]
	public partial class PreparedAssemblyChart : AbstractKeyedTimeTableItem {
		[NotNullField()]
		private Product product;
		/// <summary>
		/// Neither constructor sets it, so it stays null until assigned through WriteoffStrategy.
		/// </summary>
		private ProductWriteoffStrategy writeoffStrategy;
		private StoreSpecification directWriteoffStoreSpecification;
		private ProductSizeAssemblyStrategy productSizeAssemblyStrategy;
		[NotNullField()]
		[HasDefaultValue()]
		private readonly List<PreparedAssemblyChartItem> items = new List<PreparedAssemblyChartItem>();
		
		protected PreparedAssemblyChart() {}
		
		public PreparedAssemblyChart(Guid id, DateTime? dateFrom, DateTime? dateTo, Product product, StoreSpecification directWriteoffStoreSpecification, ProductSizeAssemblyStrategy productSizeAssemblyStrategy) : base(id, dateFrom, dateTo) {
			this.product = product;
			this.directWriteoffStoreSpecification = directWriteoffStoreSpecification;
			this.productSizeAssemblyStrategy = productSizeAssemblyStrategy;
		}
		
		/// <summary>
		/// Uses the base's id-only constructor and leaves the direct-writeoff store null.
		/// </summary>
		public PreparedAssemblyChart(Guid id, Product product, ProductSizeAssemblyStrategy productSizeAssemblyStrategy) : base(id) {
			this.product = product;
			this.productSizeAssemblyStrategy = productSizeAssemblyStrategy;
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
		
		public ProductWriteoffStrategy WriteoffStrategy {
			get { return writeoffStrategy; }
			set { writeoffStrategy = value; }
		}
		
		public StoreSpecification DirectWriteoffStoreSpecification {
			get { return directWriteoffStoreSpecification; }
			set { directWriteoffStoreSpecification = value; }
		}
		
		public ProductSizeAssemblyStrategy ProductSizeAssemblyStrategy {
			get { return productSizeAssemblyStrategy; }
			set { productSizeAssemblyStrategy = value; }
		}
		
		public List<PreparedAssemblyChartItem> Items => items;
	}
}
