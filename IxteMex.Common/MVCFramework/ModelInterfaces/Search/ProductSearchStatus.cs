namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Result of a product search, ordered from empty input through one match to too many matches.
	/// </summary>
	public enum ProductSearchStatus
	{
		/// <summary>
		/// ничего не введено
		/// </summary>
		NothingEntered,

		/// <summary>
		/// ничего не найдено
		/// </summary>
		NothingFound,

		/// <summary>
		/// найден один продукт
		/// </summary>
		OneProductFound,

		/// <summary>
		/// найдено несколько продуктов
		/// </summary>
		FewProductsFound,

		/// <summary>
		/// слишком много продуктов найдено
		/// </summary>
		ManyProductsFound
	}
}
