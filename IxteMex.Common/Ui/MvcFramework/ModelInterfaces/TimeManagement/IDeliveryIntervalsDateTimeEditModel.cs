using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Delivery;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель для редактирования и выбора даты и времени получения доставки
	/// </summary>
	public interface IDeliveryIntervalsDateTimeEditModel : IDateTimeEditModel
	{
		/// <summary>
		/// Доступен ли выбор типа доставки (курьер или самовывоз)
		/// </summary>
	    bool IsChooseDeliveryTypeEnabled { get; }

		/// <summary>
		/// Выбранный интервал (час)
		/// </summary>
		int CurrentHour { get; set; }

		/// <summary>
		/// Минимальный час, дальше нет записи для выбранного дня
		/// </summary>
		int MinHour { get; }

		/// <summary>
		/// Сводная информация по выбранному интервалу
		/// </summary>
		IDeliveryIntervalSummaryInfo CurrentItem { get; set; }

		/// <summary>
		/// Элементы сводной таблицы для выбранного интервала
		/// </summary>
		IReadOnlyList<IDeliveryIntervalSummaryInfo> ItemsForCurrentHour { get; }
		
		/// <summary>
		/// Признак самообслуживания.
		/// </summary>
		bool IsSelfService { get; set; }
	}
}
