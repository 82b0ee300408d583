using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Модель схемы зала.
	/// </summary>
	public interface ISectionSchemaModel
	{
		/// <summary>
		/// Возвращает и задает текущую секцию.
		/// </summary>
		ISectionModel CurrentSection { get; set; }

		/// <summary>
		/// Whether CurrentSection has a hall layout; it changes whenever CurrentSection changes.
		/// </summary>
		bool IsCurrentSectionHasSchema { get; }

		/// <summary>
		/// Возвращает или задает признак, находится ли модель в режиме массового выбора столов.
		/// </summary>
		bool MultipleSelectionMode { get; set; }

		/// <summary>
		/// Whether any tables are selected in multiple-selection mode.
		/// </summary>
		bool HasTablesInMultipleSelection { get; }

		/// <summary>
		/// Получает доступные в системе секции.
		/// </summary>
		IReadOnlyObservableCollection<ISectionModel> Sections { get; }

		/// <summary>
		/// Обновляет информацию о ближайших резервах на всех столах.
		/// </summary>
		void UpdateNearestReserves();
	}
}
