/*
 * Group-order reference that adds nothing to its base; both values go straight to the base
 * constructor.
 */
namespace Brarovo.Data {
	/// <summary>
	/// Данные группового заказа
	/// </summary>
	[Brarovo.Framework.Data.DataClassAttribute("PastOrderGroupInfo")]
	public class PastOrderGroupInfo : Brarovo.Data.PastOrderGroupSourceInfo {
		
		protected PastOrderGroupInfo() {
		}
		
		public PastOrderGroupInfo(System.Guid orderId, int orderNum) : 
				base(orderId, orderNum) {
		}
	}
}
