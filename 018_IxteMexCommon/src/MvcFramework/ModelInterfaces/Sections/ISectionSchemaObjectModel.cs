using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Представляет отдельный объект в схеме расположения секции.
	/// </summary>
	public interface ISectionSchemaObjectModel
	{
		/// <summary>
		/// Получает или устанавливает источник объекта.
		/// </summary>
		IRestaurantSectionObject Source { get; set; }

		/// <summary>
		/// Получает или устанавливает модель данных отображающая этот объект.
		/// </summary>
		ITableModel TableModel { get; set; }
	}
}
