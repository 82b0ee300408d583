namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Типы статусов доставочных заказов. 
	/// </summary>
	public static class DeliveryOrderStatuses
	{
		/// <summary>
		/// Неподтвержденные заказы 
		/// </summary>
		public static readonly DeliveryOrderStatus[] UnconfirmedDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.Unconfirmed
		};

		/// <summary>
		/// Статусы новых непривязанных заказов
		/// </summary>
		public static readonly DeliveryOrderStatus[] NewDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.WaitingTimeToCook,
			DeliveryOrderStatus.TimeToCook,
			DeliveryOrderStatus.TimeToCookExceeded
		};

		/// <summary>
		/// Статусы заказов, начавших готовиться
		/// </summary>
		public static readonly DeliveryOrderStatus[] CookingStartedDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.CookingStarted
		};

		/// <summary>
		/// Статусы заказов, в состоянии готовки
		/// </summary>
		public static readonly DeliveryOrderStatus[] CookingCompeltedDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.CookingCompleted,
			DeliveryOrderStatus.Packed,
			DeliveryOrderStatus.Waiting
		};

		/// <summary>
		/// Статусы заказов, в состоянии доставки
		/// </summary>
		public static readonly DeliveryOrderStatus[] OnWayDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.OnWayGoesToClient,
			DeliveryOrderStatus.OnWayLatesToClient,
			DeliveryOrderStatus.DeliveredGoesToBase,
			DeliveryOrderStatus.DeliveredLatesToBase
		};

		/// <summary>
		/// Статусы успешно выполненных заказов 
		/// </summary>
		public static readonly DeliveryOrderStatus[] ClosedDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.Closed
		};

		/// <summary>
		/// Статусы отмененных заказов
		/// </summary>
		public static readonly DeliveryOrderStatus[] CancelledDeliveryOrderStatuses =
		{
			DeliveryOrderStatus.Cancelled
		};
	}
}
