/*
 * Groups chart data for one product: a starting number, a list of chart properties and, per
 * product, a list of item rows.
 */
using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data {
	[DataClass("OP1ReportData")]
	public class OP1ReportData {
		protected OP1ReportData() {
		}

		/// <summary>
		/// Only the number and product are set; PropertiesList and ItemsListMap stay null until
		/// assigned.
		/// </summary>
		public OP1ReportData(int firstNumber, Product product) {
			this.firstNumber = firstNumber;
			this.product = product;
		}

		private int firstNumber;
		private Product product;
		private List<OP1AssemblyChartProperties> propertiesList;
		/// <summary>
		/// Keyed by Product instances, so lookups depend on how Product defines equality and hash
		/// code.
		/// </summary>
		private Dictionary<Product, List<OP1AssemblyChartItemProperties>> itemsListMap;

		public int FirstNumber { get { return firstNumber; } set { firstNumber = value; } }
		public Product Product { get { return product; } set { product = value; } }

		public List<OP1AssemblyChartProperties> PropertiesList {
			get { return propertiesList; }
			set { propertiesList = value; }
		}

		public Dictionary<Product, List<OP1AssemblyChartItemProperties>> ItemsListMap {
			get { return itemsListMap; }
			set { itemsListMap = value; }
		}
	}
}
