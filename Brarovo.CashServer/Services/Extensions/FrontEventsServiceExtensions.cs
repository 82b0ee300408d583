using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class FrontEventsServiceExtensions
	{
		public static void FireDeliveryEdited(this IFrontEventsService frontEventsService, IDeliveryOrder order,
			IUser authUser, ICustomer customer)
		{
			// Creates the event without a fourth argument and saves it immediately; every method
			// in this class creates an event and publishes it at once.
			frontEventsService.CreateDeliveryEdited(order, authUser, customer, null).SaveEvent();
		}

		/// <summary>
		/// Публикация события выдачи/отзыва согласия
		/// </summary>
		/// <param name="frontEventsService">Сервис событий фронт-офиса</param>
		/// <param name="customer">Запись о клиенте</param>
		public static void FireConsentChanged(this IFrontEventsService frontEventsService, ICustomer customer)
		{
			// Each consent flag has its own event, so the caller must fire the one that matches
			// the flag that changed.
			frontEventsService.CreateConsentChanged(customer).SaveEvent();
		}

		/// <summary>
		/// Публикация события выдачи/отзыва согласия на информационные сообщения об изменении статусов заказа
		/// </summary>
		/// <param name="frontEventsService">Сервис событий фронт-офиса</param>
		/// <param name="customer">Запись о клиенте</param>
		public static void FireOrderStatusNotificationChanged(this IFrontEventsService frontEventsService,
			ICustomer customer)
		{
			frontEventsService.CreateOrderStatusNotificationChanged(customer).SaveEvent();
		}

		/// <summary>
		/// Публикация события выдачи/отзыва согласия на информационные сообщения об изменении статусов в системе лояльности
		/// </summary>
		/// <param name="frontEventsService">Сервис событий фронт-офиса</param>
		/// <param name="customer">Запись о клиенте</param>
		public static void FireLoyaltySystemNotificationChanged(this IFrontEventsService frontEventsService,
			ICustomer customer)
		{
			frontEventsService.CreateLoyaltySystemNotificationChanged(customer).SaveEvent();
		}

		/// <summary>
		/// Публикация события выдачи/отзыва согласия на рекламные сообщения от системы лояльности
		/// </summary>
		/// <param name="frontEventsService">Сервис событий фронт-офиса</param>
		/// <param name="customer">Запись о клиенте</param>
		public static void FirePromotionalNotificationChanged(this IFrontEventsService frontEventsService,
			ICustomer customer)
		{
			frontEventsService.CreatePromotionalNotificationChanged(customer).SaveEvent();
		}

		/// <summary>
		/// Публикация события изменения дат выдачи/отзыва согласий
		/// </summary>
		/// <param name="frontEventsService">Сервис событий фронт-офиса</param>
		/// <param name="customer">Запись о клиенте</param>
		/// <param name="oldFromValue">Старая дата выдачи</param>
		/// <param name="oldToValue">Старая дата отзыва</param>
		public static void FireConsentDatesChanged(this IFrontEventsService frontEventsService, ICustomer customer,
			DateTime? oldFromValue, DateTime? oldToValue)
		{
			// Pass the dates as they were before the change; the customer record is expected to
			// already hold the new dates.
			frontEventsService.CreateConsentDatesChanged(customer, oldFromValue, oldToValue).SaveEvent();
		}

		/// <summary>
		/// Публикация события изменения дат выдачи/отзыва согласий на обработку ПД
		/// </summary>
		/// <param name="frontEventsService">Сервис событий фронт-офиса</param>
		/// <param name="customer">Запись о клиенте</param>
		/// <param name="oldFromValue">Старая дата выдачи</param>
		/// <param name="oldToValue">Старая дата отзыва</param>
		public static void FireProcessingDatesChanged(this IFrontEventsService frontEventsService, ICustomer customer,
			DateTime? oldFromValue, DateTime? oldToValue)
		{
			// Same contract as FireConsentDatesChanged, but for the processing consent dates.
			frontEventsService.CreateProcessingDatesChanged(customer, oldFromValue, oldToValue).SaveEvent();
		}
	}
}
