/*
 * Pairs the price dynamics records with a collection of lowest prices. Both start null and are set
 * through setters, which store the given references unchanged.
 */
namespace Brarovo.Data
{
	using Brarovo.Framework.Data;

	/// <summary>
	/// Данные по динамике цен продуктов от поставщиков.
	/// </summary>
	[DataClass("FoodcostPriceDynamicsData")]
	public partial class FoodcostPriceDynamicsData {
		private System.Collections.Generic.List<FoodcostPriceDynamicsRecord> records;

		public System.Collections.Generic.List<FoodcostPriceDynamicsRecord> Records {
			get { return records;}
			set {
				records= value;
			}
		}

		/// <summary>
		/// Typed as ICollection, so either a list or a set can be assigned.
		/// </summary>
		private System.Collections.Generic.ICollection<FoodcostMinPriceInfo> minPrices;

		public System.Collections.Generic.ICollection<FoodcostMinPriceInfo> MinPrices {
			get { return minPrices;}
			set {
				minPrices= value;
			}
		}
	}
}
