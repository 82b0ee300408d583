/*
 * Holds a card secret, a transaction string and an optional percentage on top of the inherited
 * discount info, as plain get/set storage with no checks.
 */
namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("LuckyTicketDiscountData")]
	public class LuckyTicketDiscountData : Brarovo.Data.LuckyTicketDiscountInfo {
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private string cardSecret;
		
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private string transaction;
		
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private System.Nullable<decimal> percent;
		
		public string CardSecret {
			get {
				return this.cardSecret;
			}
			set {
				this.cardSecret = value;
			}
		}
		
		public string Transaction {
			get {
				return this.transaction;
			}
			set {
				this.transaction = value;
			}
		}
		
		public System.Nullable<decimal> Percent {
			get {
				return this.percent;
			}
			set {
				this.percent = value;
			}
		}
		
		/// <summary>
		/// A new instance reads both strings as empty rather than null, and Percent as 0 with
		/// HasValue true, so null appears only when a caller sets it.
		/// </summary>
		public LuckyTicketDiscountData() {
			this.cardSecret = "";
			this.transaction = "";
			decimal tmpEnum;
			tmpEnum = default(decimal);
			this.percent = tmpEnum;
		}
	}
}
