namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Статус доставки.
	/// </summary>
	public enum DeliveryOrderStatus
	{
		/// <summary>
		/// Ожидает подтверждения оператора.
		/// </summary>
		Unconfirmed = 0,

		/// <summary>
		/// Ожидает ориентировочное время начала готовки.
		/// </summary>
		WaitingTimeToCook = 1,

		/// <summary>
		/// Ориентировочное время начала готовки.
		/// </summary>
		TimeToCook = 2,

		/// <summary>
		/// Ориентировочное время начала готовки просрочено.
		/// </summary>
		TimeToCookExceeded = 3,

		/// <summary>
		/// Готовка началась.
		/// </summary>
		CookingStarted = 4,

		/// <summary>
		/// Готовка закончена.
		/// </summary>
		CookingCompleted = 5,

		/// <summary>
		/// Упаковано.
		/// </summary>
		Packed = 6,

		/// <summary>
		/// Ожидает курьера.
		/// </summary>
		Waiting = 7,

		/// <summary>
		/// Курьер в пути (к клиенту).
		/// </summary>
		OnWayGoesToClient = 8,

		/// <summary>
		/// Курьер в пути (к клиенту) с опозданием.
		/// </summary>
		OnWayLatesToClient = 9,

		/// <summary>
		/// Доставлено (на базу).
		/// </summary>
		DeliveredGoesToBase = 10,

		/// <summary>
		/// Доставлено (на базу) с опозданием.
		/// </summary>
		DeliveredLatesToBase = 11,

		/// <summary>
		/// Закрыто.
		/// </summary>
		Closed = 12,

		/// <summary>
		/// Отменено.
		/// </summary>
		Cancelled = 13,
		Printed = 14,
		PrintedCashCheck = 15,

		/// <summary>
		/// Отменено курьерской службой.
		/// </summary>
		CourierCancelled = 16,

		/// <summary>
		/// Не доставлено.
		/// </summary>
		Undelivered = 17
	}
}
