using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Нагрузка на кухню.
	/// </summary>
	[DataClass("KitchenWorkload")]
	public class KitchenWorkload {

		/// <summary>
		/// Тип места приготовления блюда.
		/// </summary>
		private CookingPlaceType cookingPlaceType;

		/// <summary>
		/// Нагрузка выбранного типа, в минутах.
		/// </summary>
		private int kitchenWorkloadInMinutes;

		/// <summary>
		/// Число поваров, занятых приготовлением блюд выбранного типа.
		/// </summary>
		private int cookCount;

		/// <summary>
		/// Не создает нового экземпляра из постоянного хранилища, только конструирует новый. 
		/// </summary>
		public KitchenWorkload(){
		}

		/// <summary>
		/// All three values are stored unchecked.
		/// </summary>
		public KitchenWorkload(CookingPlaceType cookingPlaceType, int kitchenWorkloadInMinutes, int cookCount){
			this.cookingPlaceType = cookingPlaceType;

			this.kitchenWorkloadInMinutes = kitchenWorkloadInMinutes;

			this.cookCount = cookCount;
		}

		/// <summary>
		/// Тип места приготовления блюда.
		/// </summary>
		public CookingPlaceType CookingPlaceType{
			get {
				return cookingPlaceType;
			}
			set {
				cookingPlaceType = value;
			}
		}

		/// <summary>
		/// Нагрузка выбранного типа, в минутах.
		/// </summary>
		public int KitchenWorkloadInMinutes{
			// Minutes of load for this cooking place type; no range check.
			get {
				return kitchenWorkloadInMinutes;
			}
			set {
				kitchenWorkloadInMinutes = value;
			}
		}

		/// <summary>
		/// Число поваров, занятых приготовлением блюд выбранного типа.
		/// </summary>
		public int CookCount{
			// Zero is accepted, so any per-cook division must guard against it.
			get {
				return cookCount;
			}
			set {
				cookCount = value;
			}
		}
	}
}
