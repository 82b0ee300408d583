namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Добавка к схеме модификаторов.
	/// </summary>
	public interface IModifierSchemaAddition {

		/// <summary>
		/// Блюдо.
		/// </summary>
		IProduct Product { get; }

		/// <summary>
		/// Группа.
		/// </summary>
		IProductGroup ProductGroup { get; }

		/// <summary>
		/// Количество по умолчанию.
		/// </summary>
		int DefaultAmount { get; }

		/// <summary>
		/// Количество, на которое распространяется бесплатная наценка.
		/// </summary>
		int FreeOfChargeAmount { get; }

		/// <summary>
		/// Минимальное количество.
		/// </summary>
		int? MinimumAmount { get; }

		/// <summary>
		/// Максимальное количество.
		/// </summary>
		int? MaximumAmount { get; }
	}
}
