using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Схема отображения секций
	/// </summary>
	public interface ISectionSchemaModel
	{
		/// <summary>
		/// Список секций
		/// </summary>
		IReadOnlyObservableCollection<ISectionModel> Sections { get; }

		/// <summary>
		/// Обновить информацию о ближайшем заказе
		/// </summary>
		void UpdateNearestReserves();

		/// <summary>
		/// Текущая секция
		/// </summary>
		ISectionModel CurrentSection { get; set; }

		/// <summary>
		/// Свойство "Текущая секция имеет схему"
		/// </summary>
		bool IsCurrentSectionHasSchema { get; }

		/// <summary>
		/// Свойство "Режим множественного выбора столиков"
		/// </summary>
		bool MultipleSelectionMode { get; set; }

		/// <summary>
		/// True - имеются выбранные столики для работы
		/// </summary>
		bool HasTablesInMultipleSelection { get; }
	}
}
