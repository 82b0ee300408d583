using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Common.Ui.Core.Collections;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Модель бронирования
	/// </summary>
	public interface IReserveModel : IDisposable, ILockable, IEntity, ICustomerBaseInfoModel
	{
		/// <summary>
		/// Свойство "Столики резерва"
		/// </summary>
		EntityObservableSet<ITableModel> Tables { get; }

		/// <summary>
		/// Источник данных (референс для модели)
		/// </summary>
		IReserveEntity BaseReserve { get; }

		/// <summary>
		/// Пришло ли время напоминания о бронировании
		/// </summary>
		bool RemindTimeComes { get; }

		/// <summary>
		/// Гости пришли
		/// </summary>
		void GuestCame();

		/// <summary>
		/// Отменить начавшийся банкет
		/// </summary>
		void CancelBanquetStart();

		/// <summary>
		/// Конвертация бронирования/банкета в банкет
		/// </summary>
		/// <param name="order">Заказ-предварительный резерв</param>
		/// <param name="token">Токен блокирования</param>
		void ConvertToBanquet(IOrderModel order, ILockedObjectsToken token);

		/// <summary>
		/// Пометка бронирования удаленным.
		/// НЕ изменяет и не удаляет объекты в БД.
		/// Устанавливает состояние модели бронирования в D (дленет).
		/// В RMS применяется при сохранении модели.
		/// </summary>
		/// <param name="cause">Причина удаления</param>
		void Delete(ReserveCancelCause cause);

		/// <summary>
		/// Задает пользователя (обычно текущего), который утверждает бронирование
		/// </summary>
		/// <param name="user">Пользователь</param>
		/// <param name="date">Время модификации.</param>
		void SetModifiedBy(IUser user, DateTime date);

		/// <summary>
		/// Сохранение изменений модели.
		/// Модель может стать недействительной после вызова.
		/// </summary>
		/// <param name="token"></param>
		void SaveChanges(ILockedObjectsToken token);

		/// <summary>
		/// Словарь соответствия "блюдо-цех приготовления".
		/// </summary>
		Dictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> CookingPlaceDictionary { get; set; }

		/// <summary>
		/// Возвращает значение, указывающее, содержит ли модель хранилища данных несохраненных изменения.
		/// </summary>
		bool IsDirty { get; }

		/// <summary>
		/// Новое бронирование, а не открытое для редактирования.
		/// </summary>
		bool IsNew { get; set; }

		/// <summary>
		/// Корректны ли входные данные.
		/// </summary>
		bool IsValidInput { get; }

		/// <summary>
		/// Активность клиента. Памятная дата.
		/// </summary>
		string ActivityType { get; set; }

		/// <summary>
		/// Свойство "Причина отмены бронирования"
		/// </summary>
		ReserveCancelCause CancelCause { get; set; }

		/// <summary>
		/// Свойство "Комментарий"
		/// </summary>
		string Comments { get; set; }

		/// <summary>
		/// Свойство "Дата/время приезда"
		/// </summary>
		DateTime DateTime { get; set; }

		/// <summary>
		/// Свойство "Продолжительность"
		/// </summary>
		TimeSpan Duration { get; set; }

		/// <summary>
		/// Свойство "Время прихода гостей"
		/// </summary>
		DateTime? GuestComingTime { get; set; }

		/// <summary>
		/// Свойство "Количество гостей"
		/// </summary>
		int GuestCount { get; set; }

		/// <summary>
		/// Свойство "Время ухода гостей"
		/// </summary>
		DateTime? GuestGoOutTime { get; set; }

		/// <summary>
		/// Свойство "Бронирование восстановлено"
		/// </summary>
		bool IsReserveRestored { get; set; }

		/// <summary>
		/// Свойство "Гость опаздывает"
		/// </summary>
		bool IsGuestLate { get; }

		/// <summary>
		/// Выбраны ли столики на бронирование
		/// </summary>
		bool IsValidTables { get; }

		/// <summary>
		/// Свойство "Номер бронирования"
		/// </summary>
		int Number { get; set; }

		/// <summary>
		/// В предварительном резерве есть заказ
		/// </summary>
		bool HasOrder { get; }

		/// <summary>
		/// Свойство "Номер заказа в предварительном резерве"
		/// </summary>
		int? OrderNumber { get; }

		/// <summary>
		/// Свойство "Предварительный резерв банкета"
		/// </summary>
		IOpenedOrderInfoModel Order { get; set; }

		/// <summary>
		/// Свойство "Статус бронирования"
		/// </summary>
		ReserveStatus Status { get; set; }

		/// <summary>
		/// Свойство "Показывать сообщение"
		/// </summary>
		bool ShouldRemind { get; set; }

		/// <summary>
		/// Свойство "Информация о времени, оставшемся до прихода ожидаемых гостей, подготовки столиков и проведения банкета"
		/// </summary>
		ReserveTimeStatus TimeStatus { get; }

		/// <summary>
		/// Свойство "Отлеживать возможные пересечения броней"
		/// </summary>
		bool TrackIntersection { get; set; }

		/// <summary>
		/// Свойство "Тип бронирования"
		/// </summary>
		ReserveType Type { get; set; }

		/// <summary>
		/// Возвращает true, если бронь создана пользователем и ее можно удалить
		/// </summary>
		bool CanDelete { get; }

		/// <summary>
		/// Показывает, что бронь повратилась после закрытия кассы, во время которой бронь была незакрыта
		/// </summary>
		bool CorruptedByCashCleaning { get; }

		/// <summary>
		/// Информация о пересечении с другим бронированием
		/// </summary>
		IReservesIntersectionInfoModel IntersectionInfo { get; }

		/// <summary>
		/// Опоздание гостей
		/// </summary>
		TimeSpan LateLength { get; }

		/// <summary>
		/// Строковое представление опоздания гостей
		/// </summary>
		string LateLengthString { get; }

		/// <summary>
		/// Строка с информацией о статусе, типе заказа в бронировании и причине отмены бронирования
		/// </summary>
		string ReserveTypeStatusString { get; }

		/// <summary>
		/// Свойство "Дата изменения бронирования"
		/// </summary>
		DateTime LastModified { get; }

		/// <summary>
		/// Информация о клиенте для отображения в бронировании
		/// </summary>
		string ClientStringView { get; }

		/// <summary>
		/// Информация о статусе бронирования для отображения в бронировании
		/// </summary>
		string StatusMainStringView { get; }

		/// <summary>
		/// Дополнительная информация о статусе бронирования для отображения в бронировании
		/// </summary>
		string StatusAdditionalStringView { get; }

		/// <summary>
		/// Нужно ли показывать информацию об отмененном бронировании
		/// </summary>
		bool ShowAdditionalStatusInfo { get; }

		/// <summary>
		/// Занятый столик из резерва. По-сути этот тот столик, который будет полностью заблокирован резервом в определенный момент времени. У всех остальных бронирований должен отображаться вместо столика
		/// </summary>
		ITableModel BusyTable { get; }
	}
}
