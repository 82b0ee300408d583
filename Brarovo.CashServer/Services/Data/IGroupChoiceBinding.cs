using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Представляет динамический дочерний групповой модификатор.
	/// </summary>
	public interface IGroupChoiceBinding {

		/// <summary>
		/// Группа.
		/// </summary>
		IProductGroup ProductGroup { get; }

		/// <summary>
		/// Привязки дочерних простых модификаторов.
		/// </summary>
		IReadOnlyCollection<IChildChoiceBinding> ChildBindingsWithAmountRestrictions { get; }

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
		/// Ранг.
		/// </summary>
		int Rank { get; }

		/// <summary>
		/// Разделяемость.
		/// </summary>
		bool IsSplittable { get; }
	}
}
