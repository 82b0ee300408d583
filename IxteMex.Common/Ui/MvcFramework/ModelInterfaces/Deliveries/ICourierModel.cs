using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Курьер.
	/// </summary>
	public interface ICourierModel
	{
		/// <summary>
		/// Оператор, являющийся курьером.
		/// </summary>
		IUser Courier { get; }

		/// <summary>
		/// Прошло времени с открытия смены.
		/// </summary>
		TimeSpan TimeSinceSessionOpen { get; }

		/// <summary>
		/// Время закрытия последней доставки.
		/// </summary>
		DateTime? LastClosedDeliveryTime { get; set; }

		/// <summary>
		/// Время ожидания: время с момента закрытия последней доставки или прошедшее с открытия смены, если нет закрытых доставок.
		/// </summary>
		TimeSpan WaitingOrEstimatedTime { get; }

		/// <summary>
		/// Признак опоздания курьера.
		/// </summary>
		bool CourierLate { get; }

		/// <summary>
		/// Время ожидания между доставками.
		/// </summary>
		TimeSpan WaitingTimeBetweenDeliveries { get; set; }

		/// <summary>
		/// Общее время ожидания.
		/// </summary>
		TimeSpan TotalWaitingTime { get; }

		/// <summary>
		/// Количество доставок.
		/// </summary>
		int DeliveriesCount { get; }

		/// <summary>
		/// Доля общего времени ожидания в процентах.
		/// </summary>
		string TotalWaitingPercent { get; }

		/// <summary>
		/// Признак доставки в пути.
		/// </summary>
		bool IsOnWay { get; set; }

		/// <summary>
		/// Время последней отправки.
		/// </summary>
		DateTime LastSendTime { get; set; }

		/// <summary>
		/// Максимальное предполагаемое время для активной доставки.
		/// </summary>
		DateTime MaxEstimatedTime { get; set; }

		/// <summary>
		/// Минимальное предполагаемое время для активной доставки.
		/// </summary>
		DateTime MinEstimatedTime { get; set; }

		/// <summary>
		/// Ключ сортировки по времени ожидания.
		/// </summary>
		long WaitingOrEstimatedTimeSort { get; }
	}
}
