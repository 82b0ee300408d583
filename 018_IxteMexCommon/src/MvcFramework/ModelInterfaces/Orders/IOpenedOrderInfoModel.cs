using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Orders
{
	/// <summary>
	/// Представляет собой модель с информацией об открытом заказе
	/// </summary>
	public interface IOpenedOrderInfoModel : IOrderInfoModel
	{
		/// <summary>
		/// Идентификатор резерва
		/// </summary>
		Guid ReserveId { get; }

		/// <summary>
		/// Состояние обслуживания стола
		/// </summary>
		TableServiceState State { get; }

		/// <summary>
		/// Отображаемое время запущенной повременной услуги
		/// </summary>
		TimeSpan? StartedTimePayServiceTimeToShow { get; }

		/// <summary>
		/// Официант
		/// </summary>
		IWaiterModel Waiter { get; }

		/// <summary>
		/// Заказ в статусе счета
		/// </summary>
		bool IsBill { get; }

		/// <summary>
		/// Заказ пуст
		/// </summary>
		bool IsEmpty { get; }

		/// <summary>
		/// В заказе есть неудаленные блюда
		/// </summary>
		bool HaveNotDeletedProducts { get; }

		/// <summary>
		/// Первый стол заказа
		/// </summary>
		ITableModel FirstTable { get; }

		/// <summary>
		/// Отделение
		/// </summary>
		ISectionModel Section { get; }

		/// <summary>
		/// Позиция среди заказов официанта
		/// </summary>
		int PositionInWaiterOrders { get; }

		/// <summary>
		/// Заказ можно удалить
		/// </summary>
		bool CanDelete { get; }

		/// <summary>
		/// Названия блюд для поиска
		/// </summary>
		IReadOnlyCollection<string> ProductNamesSearchList { get; }

		/// <summary>
		/// Сумма предоплаты
		/// </summary>
		decimal PrepaySum { get; }

		/// <summary>
		/// Имя привязанного гостя
		/// </summary>
		string BoundCustomerName { get; }

		/// <summary>
		/// Название таба
		/// </summary>
		string TabName { get; }

		/// <summary>
		/// Отображаемое время с момента открытия заказа
		/// </summary>
		TimeSpan TimeSinceOrderOpenedToShow { get; }

		/// <summary>
		/// Состояния курсов
		/// </summary>
		IReadOnlyCollection<bool> CourseStates { get; }

		/// <summary>
		/// Начальное количество гостей
		/// </summary>
		int InitialGuestCount { get; }

		/// <summary>
		/// Список столов, на которые пришел заказ
		/// </summary>
		IReadOnlyObservableCollection<ITableModel> Tables { get; }

		/// <summary>
		/// Список не удаленных блюд с их составными компонентами
		/// </summary>
		IReadOnlyObservableCollection<IOrderInfoItem> NotDeletedProductsWithCompounds { get; }
		
		/// <summary>
		/// Список не удаленных простых блюд
		/// </summary>
		IReadOnlyObservableCollection<IOrderInfoSimpleItem> NotDeletedSimpleItems { get; }

		/// <summary>
		/// Источник заказа
		/// </summary>
		string OriginName { get; }

		/// <summary>
		/// Внешний номер заказа
		/// </summary>
		string ExternalNumber { get; }

		/// <summary>
		/// Заказ оплачен предварительно
		/// </summary>
		bool IsOrderPrepaid { get; }

		/// <summary>
		/// В заказе есть проведенные фискальные платежи
		/// </summary>
		bool HasProcessedFiscalPayments { get; }

		/// <summary>
		/// В заказе есть неудаленные напечатанные позиции
		/// </summary>
		bool HasPrintedNotDeletedProducts { get; }

		/// <summary>
		/// Заказ обновляется
		/// </summary>
		bool IsUpdating { get; }
		
		/// <summary>
		/// Базовый заказ
		/// </summary>
		IBaseOrder BaseOrder { get; }

		/// <summary>
		/// Оповещения по заказу
		/// </summary>
		IReadOnlyObservableCollection<IAlertModel> Alerts { get; }
		
		/// <summary>
		/// Обновить информацию о скидках и общей сумме
		/// </summary>
		void UpdateDiscountsAndTotalSum();

		/// <summary>
		/// Обновляет все зависящие от текущего времени свойства
		/// </summary>
		/// <param name="now">Текущее время</param>
		void UpdateTimeDependentProperties(DateTime now);

		/// <summary>
		/// Пересчитывает оповещения для заказа
		/// </summary>
		/// <param name="now">Текущее время</param>
		void RecalcAlerts(DateTime now);
	}
	
	/// <summary>
	/// Представляет собой модель блюда с компонентами в случае комбо
	/// </summary>
	public interface IOrderInfoItem : Brarovo.Framework.Data.IEntity
	{
		/// <summary>
		/// Количество
		/// </summary>
		decimal Amount { get; }

		/// <summary>
		/// Состояние
		/// </summary>
		OrderProductState State { get; }

		/// <summary>
		/// Время начала приготовления
		/// </summary>
		DateTime? CookingStartTime { get; }

		/// <summary>
		/// Время конца приготовления
		/// </summary>
		DateTime? CookingFinishTime { get; }

		/// <summary>
		/// Заказ, содержащий это блюдо
		/// </summary>
		IOpenedOrderInfoModel Order { get; }

		/// <summary>
		/// Название блюда
		/// </summary>
		string Name { get; }
	}

	/// <summary>
	/// Представляет собой простую модель блюда без компонентов
	/// </summary>
	public interface IOrderInfoSimpleItem
	{
		/// <summary>
		/// Количество
		/// </summary>
		decimal Amount { get; }

		/// <summary>
		/// Состояние
		/// </summary>
		OrderProductState State { get; }

		/// <summary>
		/// Название блюда
		/// </summary>
		string Name { get; }
	}
}
