namespace Brarovo.Data {
	using System.Collections.Generic;

	/// <summary>
	/// Данный класс хранит информацию о заказе.
	/// </summary>
	[Brarovo.Framework.Data.DataClassAttribute("LuckyTicketOrderData")]
	public class LuckyTicketOrderData : Brarovo.Data.OrderInfo {
		
		/// <summary>
		/// Оплаты заказа
		/// </summary>
		private System.Collections.Generic.List<PaymentItem> paymentItems;
		
		/// <summary>
		/// Обычный, человекочитаемый номер заказа.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private int number;
		
		/// <summary>
		/// Оплаты заказа
		/// </summary>
		public System.Collections.Generic.List<PaymentItem> PaymentItems {
			// The list is never created here, so it stays null until assigned. The setter keeps
			// the caller's list instance.
			get {
				return this.paymentItems;
			}
			set {
				this.paymentItems = value;
			}
		}
		
		/// <summary>
		/// Обычный, человекочитаемый номер заказа.
		/// </summary>
		public int Number {
			get {
				return this.number;
			}
			set {
				this.number = value;
			}
		}
		
		/// <summary>
		/// Starts as an empty string through its field initializer, never as null.
		/// </summary>
		public string TableString {
			get {
				return this.tableString;
			}
			set {
				this.tableString = value;
			}
		}
		
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private string tableString = "";
		
		/// <summary>
		/// Keeps the OrderInfo base defaults. PaymentItems stays null.
		/// </summary>
		public LuckyTicketOrderData() {
		}
	}
}
