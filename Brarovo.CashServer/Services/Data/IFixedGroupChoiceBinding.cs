using System.Collections.ObjectModel;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Фиксированный (а не динамический) дочерний групповой модификатор.
	/// </summary>
	public interface IFixedGroupChoiceBinding {

		/// <summary>
		/// Группа.
		/// </summary>
		IProductGroup ProductGroup { get; }

		/// <summary>
		/// Привязки дочерних простых модификаторов.
		/// </summary>
		ReadOnlyCollection<IFixedChildChoiceBinding> ChildBindings { get; }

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
	}
}
