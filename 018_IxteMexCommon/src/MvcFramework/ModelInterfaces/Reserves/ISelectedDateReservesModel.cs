using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Предоставляет доступ к данным о резервах и банкетах, имеющим отношение к выбранному временному дню.
	/// </summary>
	public interface ISelectedDateReservesModel : IReservesInTimeWindowModelBase
	{
		/// <summary>
		/// Возвращает и устанавливает строку поиска.
		/// </summary>
		string FilterSearchString { get; set; }

		/// <summary>
		/// Возвращает и устанавливает флаг отображения резервов с фильтрацией по периоду/сегодня.
		/// </summary>
		bool ShowReservesForPeriod { get; set; }

		/// <summary>
		/// Возвращает и устанавливает флаг отображения резервов.
		/// </summary>
		bool ShowReserves { get; set; }

		/// <summary>
		/// Возвращает и устанавливает флаг отображения банкетов.
		/// </summary>
		bool ShowBanquets { get; set; }

		/// <summary>
		/// Возвращает и устанавливает флаг отображения активных резервов и банкетов.
		/// </summary>
		bool ShowActiveOnly { get; set; }

		/// <summary>
		/// Возвращает набор отфильтрованных резервов.
		/// </summary>
		IReadOnlyObservableCollection<IReserveModel> FilteredReserves { get; }
	}
}
