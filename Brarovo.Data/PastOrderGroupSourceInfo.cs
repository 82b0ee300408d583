namespace Brarovo.Data {
	/// <summary>
	/// Данные группового или исходного заказа
	/// </summary>
	[Brarovo.Framework.Data.DataClassAttribute("PastOrderGroupSourceInfo")]
	public class PastOrderGroupSourceInfo : Brarovo.Data.AbstractOrderGroupSourceInfo {
		
		/// <summary>
		/// Has no default-value attribute, unlike orderNum. It stays Guid.Empty when the protected
		/// constructor is used.
		/// </summary>
		private System.Guid orderId;
		
		/// <summary>
		/// Номер группового или исходного заказа
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private int orderNum;
		
		protected PastOrderGroupSourceInfo() {
		}
		
		/// <summary>
		/// Stores both values as given. A zero id or number is not rejected.
		/// </summary>
		public PastOrderGroupSourceInfo(System.Guid orderId, int orderNum) {
			this.orderId = orderId;
			this.orderNum = orderNum;
		}
		
		/// <summary>
		/// Идетификатор группового или исходного заказа
		/// </summary>
		public System.Guid OrderId {
			get {
				return this.orderId;
			}
			set {
				this.orderId = value;
			}
		}
		
		/// <summary>
		/// Номер группового или исходного заказа
		/// </summary>
		public int OrderNum {
			get {
				return this.orderNum;
			}
			set {
				this.orderNum = value;
			}
		}
	}
}
