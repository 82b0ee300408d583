using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель данных для отображения в диалоге выбора
	/// даты и времени получения доставки
	/// </summary>
	public interface IDeliveryIntervalSummaryInfo
	{
		/// <summary>
		/// Дата и время, соответствующие группе 
		/// заказов в сводной информации
		/// </summary>
		DateTime DateTime { get; }

		/// <summary>
		/// Доступно ли использование выбранного интервала
		/// (в заведении может быть настроено время, за которое
		/// повар должен успеть приготовить заказы; то есть даже
		/// если интервал есть, а заказы есть, может быть так,
		/// что они находятся в пределах приготовления, а не записи)
		/// </summary>
		bool IsEnabled { get; }

		/// <summary>
		/// Разрешена доставка самовывозом для данного интервала
		/// </summary>
        bool AllowPickupDeliveries { get; }

		/// <summary>
		/// Разрешена доставка курьером для данного интервала
		/// </summary>
        bool AllowCourierDeliveries { get; }

		/// <summary>
		/// Всего заказов
		/// </summary>
		int CommonCount { get; }

		/// <summary>
		/// Заказов с самовывозом
		/// </summary>
		int PickupDeliveriesCount { get; }

		/// <summary>
		/// Заказов с доставкой
		/// </summary>
		int CourierDeliveriesCount { get; }

		/// <summary>
		/// Строки с информацией об объеме работы для каждого цеха
		/// </summary>
		IReadOnlyList<IDeliveryCookingSummaryItem> CookingSummaryItems { get; }
	}
}
