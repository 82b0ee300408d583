using Brarovo.Data;
using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data {
	/// <summary>
	/// Нагрузка на точку доставки.
	/// </summary>
	[DataClass("DeliveryTerminalWorkload")]
	public class DeliveryTerminalWorkload {

		/// <summary>
		/// Нагрузка на кухню.
		/// </summary>
		private List<KitchenWorkload> kitchenWorkload;

		/// <summary>
		/// Нагрузка на одного курьера.
		/// </summary>
		private List<CourierWorkload> courierWorkload;

		/// <summary>
		/// Загруженность доставкой за одну смену (сумма по всем курьерам).
		/// </summary>
		private int couriersCount;

		/// <summary>
		/// Указывает, находимся ли мы сейчас в часе пик для доставки.
		/// </summary>
		private bool isTimePeak;

		/// <summary>
		/// Не создает нового экземпляра из постоянного хранилища, только конструирует новый. 
		/// </summary>
		public DeliveryTerminalWorkload(){
		}

		/// <summary>
		/// Leaves both lists null; assign them separately.
		/// </summary>
		public DeliveryTerminalWorkload(int couriersCount, bool isTimePeak){
			this.couriersCount = couriersCount;

			this.isTimePeak = isTimePeak;
		}

		/// <summary>
		/// Нагрузка на кухню.
		/// </summary>
		public List<KitchenWorkload> KitchenWorkload{
			// Null until assigned; not initialized.
			get {
				return kitchenWorkload;
			}
			set {
				kitchenWorkload = value;
			}
		}

		/// <summary>
		/// Нагрузка на одного курьера.
		/// </summary>
		public List<CourierWorkload> CourierWorkload{
			get {
				return courierWorkload;
			}
			set {
				courierWorkload = value;
			}
		}

		/// <summary>
		/// Загруженность доставкой за одну смену (сумма по всем курьерам).
		/// </summary>
		public int CouriersCount{
			// This is an int count; the comment's "sum over all couriers" is not computed here.
			get {
				return couriersCount;
			}
			set {
				couriersCount = value;
			}
		}

		/// <summary>
		/// Указывает, находимся ли мы сейчас в часе пик для доставки.
		/// </summary>
		public bool IsTimePeak{
			get {
				return isTimePeak;
			}
			set {
				isTimePeak = value;
			}
		}
	}
}
