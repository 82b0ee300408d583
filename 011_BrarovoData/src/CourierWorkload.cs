using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Нагрузка на одного курьера.
	/// </summary>
	[DataClass("CourierWorkload")]
	public class CourierWorkload {

		/// <summary>
		/// Курьер.
		/// </summary>
		private User courier;

		/// <summary>
		/// Число доставок, загруженных данному курьеру.
		/// </summary>
		private int deliveriesCount;

		/// <summary>
		/// Не создает нового экземпляра из постоянного хранилища, только конструирует новый. 
		/// </summary>
		public CourierWorkload(){
		}

		/// <summary>
		/// Stored as given; no check on courier or count.
		/// </summary>
		public CourierWorkload(User courier, int deliveriesCount){
			this.courier = courier;

			this.deliveriesCount = deliveriesCount;
		}

		/// <summary>
		/// Курьер.
		/// </summary>
		public User Courier{
			get {
				return courier;
			}
			set {
				courier = value;
			}
		}

		/// <summary>
		/// Число доставок, загруженных данному курьеру.
		/// </summary>
		public int DeliveriesCount{
			// No range check; a negative value is accepted.
			get {
				return deliveriesCount;
			}
			set {
				deliveriesCount = value;
			}
		}
	}
}
