namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Статусы, на которые разбита группировка заказов доставки.
	/// </summary>
	public static class DeliveryOrderStatuses
	{
		/// <summary>
		/// Неподтвержденные.
		/// </summary>
		public static readonly DeliveryOrderStatus[] UnconfirmedDeliveryOrderStatuses = 
		{ 
			DeliveryOrderStatus.Unconfirmed
		};

		/// <summary>
		/// Новые.
		/// </summary>
		public static readonly DeliveryOrderStatus[] NewDeliveryOrderStatuses = 
		{ 
			DeliveryOrderStatus.WaitingTimeToCook,
			DeliveryOrderStatus.TimeToCook,
			DeliveryOrderStatus.TimeToCookExceeded
		};

		/// <summary>
		/// Готовятся.
		/// </summary>
		public static readonly DeliveryOrderStatus[] CookingStartedDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.CookingStarted
		};

		/// <summary>
		/// Готовы.
		/// </summary>
		public static readonly DeliveryOrderStatus[] CookingCompeltedDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.CookingCompleted,
			DeliveryOrderStatus.Packed,
			DeliveryOrderStatus.Waiting
		};

		/// <summary>
		/// В пути.
		/// </summary>
		public static readonly DeliveryOrderStatus[] OnWayDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.OnWayGoesToClient,
			DeliveryOrderStatus.OnWayLatesToClient,
			DeliveryOrderStatus.DeliveredGoesToBase,
			DeliveryOrderStatus.DeliveredLatesToBase
		};

		/// <summary>
		/// Закрытые.
		/// </summary>
		public static readonly DeliveryOrderStatus[] ClosedDeliveryOrderStatuses =
		{ 
			DeliveryOrderStatus.Closed 
		};

		/// <summary>
		/// Отмененные
		/// </summary>
		public static readonly DeliveryOrderStatus[] CancelledDeliveryOrderStatuses =
		{ 
			DeliveryOrderStatus.Cancelled
		};

	}
}
