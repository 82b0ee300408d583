namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Представляет найденный элемент в строке поиска <see cref="IStringSearchModel"/>.
	/// </summary>
	public interface IStringSearchItemModel
	{
		/// <summary>
		/// Получает отображаемое представление для найденного типа объекта.
		/// </summary>
		string SearchDisplayName { get; }

		/// <summary>
		/// Получает значение указывающее, требует ли данный найденный элемент выделения в списке.
		/// </summary>
		bool IsHighlighted { get; }

		/// <summary>
		/// Получает дополнительную информацию по элементу справа.
		/// </summary>
		string AdditionalInfo { get; }

		/// <summary>
		/// Получает дополнительную информацию по элементу внизу.
		/// </summary>
		string AdditionalBottomInfo { get; }
	}
}
