using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Представляет информацию о доставках и выдачах в определенный момент.
	/// </summary>
	public interface IDeliveryIntervalSummaryInfo
	{
		/// <summary>
		/// Возвращает конкретный момент времени, для которого определялась статистика доставок.
		/// </summary>
		DateTime DateTime { get; }

		/// <summary>
		/// Возвращает доступность данного интервала.
		/// </summary>
		bool IsEnabled { get; }

		/// <summary>
		/// Возвращает доступность выдачи в это время.
		/// </summary>
		bool AllowPickupDeliveries { get; }

		/// <summary>
		/// Возвращает доступность курьерских доставок в это время.
		/// </summary>
		bool AllowCourierDeliveries { get; }

		/// <summary>
		/// Возвращает количество доставок в данном интервале.
		/// </summary>
		int CommonCount { get; }

		/// <summary>
		/// Возвращает количество выдач в этом интервале.
		/// </summary>
		int PickupDeliveriesCount { get; }

		/// <summary>
		/// Возвращает количество курьерских доставок в этом интервале.
		/// </summary>
		int CourierDeliveriesCount { get; }

		/// <summary>
		/// Возвращает статистику сумм заказанных блюд для каждого места приготовления.
		/// </summary>
		System.Collections.Generic.IReadOnlyList<IDeliveryCookingSummaryItem> CookingSummaryItems { get; }
	}
}
