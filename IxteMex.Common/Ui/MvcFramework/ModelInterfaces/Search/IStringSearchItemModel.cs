namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Интерфейс для элемента поиска с отображением поиска
	/// </summary>
	public interface IStringSearchItemModel
	{
		/// <summary>
		/// Строка для поиска
		/// </summary>
		string SearchDisplayName { get; }

		/// <summary>
		/// По выбранному объекту можно делать операции
		/// </summary>
		bool IsHighlighted { get; }

		/// <summary>
		/// На форме добавляется дополнительная информация об объекте
		/// </summary>
		string AdditionalInfo { get; }

		/// <summary>
		/// На форме в нижней части добавляется дополнительная информация об объекте
		/// </summary>
		string AdditionalBottomInfo { get; }
	}
}
