namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Параметры привязки к элементу выбора простого типа (папке перекрестных ссылок).
	/// </summary>
	public interface ISimpleChoiceBinding
	{
		/// <summary>
		/// Перекрестная ссылка, на которую осуществляется связка.
		/// </summary>
		IProduct Product { get; }

		/// <summary>
		/// Минимальное количество.
		/// </summary>
		int MinimumAmount { get; }

		/// <summary>
		/// Максимальное количество.
		/// </summary>
		int MaximumAmount { get; }

		/// <summary>
		/// Бесплатное количество.
		/// </summary>
		int FreeOfChargeAmount { get; }

		/// <summary>
		/// Количество по умолчанию.
		/// </summary>
		int DefaultAmount { get; }

		/// <summary>
		/// Ранг.
		/// </summary>
		int Rank { get; }

		/// <summary>
		/// Флаг возможности разделения блюд.
		/// </summary>
		bool IsSplittable { get; }
	}
}
