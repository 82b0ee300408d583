/*
 * Plain payment item record holding card track data, a payment method, a transaction string and an
 * optional amount, with no validation in any member.
 */
namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("LuckyTicketPaymentItemStub")]
	public class LuckyTicketPaymentItemStub : Brarovo.Data.LuckyTicketPaymentItemInfo {
		/// <summary>
		/// Leaves the references and Amount null and Method at its enum default.
		/// </summary>
		public LuckyTicketPaymentItemStub() {
		}
		
		/// <summary>
		/// Stores each argument as given; a null amount is kept, so readers must check HasValue
		/// before using it.
		/// </summary>
		public LuckyTicketPaymentItemStub(Brarovo.Data.MagnetTrackData trackData, Brarovo.Data.LuckyTicketPaymentMethod method, string luckyTicketTransaction, System.Nullable<decimal> amount) {
			this.trackData = trackData;
			this.method = method;
			this.luckyTicketTransaction = luckyTicketTransaction;
			this.amount = amount;
		}
		
		private Brarovo.Data.MagnetTrackData trackData;
		
		private Brarovo.Data.LuckyTicketPaymentMethod method;
		
		private string luckyTicketTransaction;
		
		/// <summary>
		/// Nullable, so "no amount" is distinct from an amount of zero.
		/// </summary>
		private System.Nullable<decimal> amount;
		
		public Brarovo.Data.MagnetTrackData TrackData {
			get {
				return this.trackData;
			}
			set {
				this.trackData = value;
			}
		}
		
		/// <summary>
		/// Свойство для хранения типа оплаты
		/// </summary>
		public Brarovo.Data.LuckyTicketPaymentMethod Method {
			get {
				return this.method;
			}
			set {
				this.method = value;
			}
		}
		
		public string LuckyTicketTransaction {
			get {
				return this.luckyTicketTransaction;
			}
			set {
				this.luckyTicketTransaction = value;
			}
		}
		
		public System.Nullable<decimal> Amount {
			get {
				return this.amount;
			}
			set {
				this.amount = value;
			}
		}
	}
}
