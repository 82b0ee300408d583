/*
 * Carries the totals and the records of a possible-savings result as values that can only be read.
 * The public constructor sets the four nullable totals. No property has a setter, so callers can
 * read these values but not replace them.
 */
namespace Brarovo.Data
{
	using System;
	
	using Brarovo.Framework.Data;

	/// <summary>
	/// Данные по возможной экономии.
	/// </summary>
	[DataClass("FoodcostCouldSaveData")]
	public partial class FoodcostCouldSaveData {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected FoodcostCouldSaveData()
			{
		}
		
		/// <summary>
		/// Any of the four totals may be null. Nothing here derives one total from another, so any
		/// relation between them depends on the code that builds the object.
		/// </summary>
		public FoodcostCouldSaveData(
			System.Nullable<decimal> realCost, System.Nullable<decimal> hypotheticalCost, System.Nullable<decimal> totalEconomy, System.Nullable<decimal> deltaCostPercent			) {
			this.realCost = realCost;
			this.hypotheticalCost = hypotheticalCost;
			this.totalEconomy = totalEconomy;
			this.deltaCostPercent = deltaCostPercent;
		}

		#region Fields access


		private System.Nullable<decimal> realCost;

		public System.Nullable<decimal> RealCost {
			get { return realCost; }
		}


		private System.Nullable<decimal> hypotheticalCost;

		public System.Nullable<decimal> HypotheticalCost {
			get { return hypotheticalCost; }
		}


		private System.Nullable<decimal> totalEconomy;

		public System.Nullable<decimal> TotalEconomy {
			get { return totalEconomy; }
		}


		private System.Nullable<decimal> deltaCostPercent;

		public System.Nullable<decimal> DeltaCostPercent {
			get { return deltaCostPercent; }
		}


		/// <summary>
		/// No constructor in this class assigns this field, so it is null after construction, and
		/// Records has no setter.
		/// </summary>
		private System.Collections.Generic.List<FoodcostCouldSaveRecord> records;

		public System.Collections.Generic.List<FoodcostCouldSaveRecord> Records {
			get { return records;}
		}

		#endregion

	}
}
