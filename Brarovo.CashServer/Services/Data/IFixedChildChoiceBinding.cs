using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Представляет фиксированный (а не динамический) дочерний простой модификатор.
	/// </summary>
	public interface IFixedChildChoiceBinding {

		/// <summary>
		/// Блюдо.
		/// </summary>
		IProduct Product { get; }

		/// <summary>
		/// Основное производственное место.
		/// </summary>
		IRestaurantSection CookingPlace { get; }

		/// <summary>
		/// Дополнительные производственные места.
		/// </summary>
		IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces { get; }
		
		/// <summary>
		/// Тип производственного места.
		/// </summary>
		ICookingPlaceType CookingPlaceType { get; }

		/// <summary>
		/// Готовить вместе с главным блюдом.
		/// </summary>
		bool CookWithMainDish { get; }

		/// <summary>
		/// Минимальное количество.
		/// </summary>
		int MinimumAmount { get; }

		/// <summary>
		/// Максимальное количество.
		/// </summary>
		int MaximumAmount { get; }

		/// <summary>
		/// Количество, на которое распространяется бесплатная наценка.
		/// </summary>
		int FreeOfChargeAmount { get; }

		/// <summary>
		/// Количество по умолчанию.
		/// </summary>
		int DefaultAmount { get; }

		/// <summary>
		/// Скрывать дочерний простой модификатор, если он добавлен в его кол-ве по умолчанию.
		/// </summary>
		bool HideIfDefaultAmount { get; }

		/// <summary>
		/// Ранг.
		/// </summary>
		int Rank { get; }

		/// <summary>
		/// Независим от количества порций родительсткого простого модификатора
		/// </summary>
		bool AmountIndependentOfParentAmount { get; }
	}
}
