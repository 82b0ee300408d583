using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Представляет модель заказа ко времени, основанного на интервалах доставок.
	/// </summary>
	public interface IDeliveryIntervalsDateTimeEditModel : IDateTimeEditModel
	{
		/// <summary>
		/// Возвращает или задает <see cref="DateTime.Hour">Час</see> настоящего выбранного заказа ко времени.
		/// </summary>
		int CurrentHour { get; set; }

		/// <summary>
		/// Возвращает минимальный доступный <see cref="DateTime.Hour">час</see> заказа ко времени.
		/// </summary>
		int MinHour { get; }

		/// <summary>
		/// Возвращает или задает <see cref="IDeliveryIntervalSummaryInfo">информацию об интервале доставки</see> на теущий момент заказанного ко времени.
		/// </summary>
		IDeliveryIntervalSummaryInfo CurrentItem { get; set; }

		/// <summary>
		/// Возвращает все <see cref="IDeliveryIntervalSummaryInfo">информации об интервалах доставки</see> для <see cref="CurrentHour">текущего часа</see> заказа ко времени.
		/// </summary>
		IReadOnlyList<IDeliveryIntervalSummaryInfo> ItemsForCurrentHour { get; }

		/// <summary>
		/// Возвращает или задает значение, определяющее, что выбран самовывоз вместо доставки.
		/// </summary>
		bool IsSelfService { get; set; }

		/// <summary>
		/// Возвращает доступность выбора типа доставки.
		/// </summary>
		bool IsChooseDeliveryTypeEnabled { get; }
	}
}
