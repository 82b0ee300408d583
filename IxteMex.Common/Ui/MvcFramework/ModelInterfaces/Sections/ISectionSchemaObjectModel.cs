using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Схема объекта в секции.
	/// Данный объект - обертка над IRestaurantSectionObject - источником для этой модели без возможных
	/// ссылок.
	/// </summary>
	public interface ISectionSchemaObjectModel
	{
		/// <summary>
		/// Источник данных для модели с ссылками на IRestaurantSectionObject
		/// </summary>
		IRestaurantSectionObject Source { get; set;}
		
		/// <summary>
		/// Модель столика
		/// </summary>
		ITableModel TableModel { get; set;}
	}
}
