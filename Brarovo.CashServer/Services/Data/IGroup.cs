using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Группа
	/// </summary>
	public interface IGroup : IServerEntity {
		/// <summary>
		/// Карта производственных мест
		/// Задает производственное место по умолчанию для каждого типа производственного места на данном подразделении
		/// </summary>
		Dictionary<ICookingPlaceType, ICookingPlaceTypeSettings> DefaultCookingPlaceMap { get; }

		/// <summary>
		/// Карта с переопределением производственных мест для блюд для данного подразделения
		/// </summary>
		Dictionary<IProduct, ICookingPlaceTypeSettings> CookingPlaceOverride { get; }

		/// <summary>
		/// Стол на который ставить заказ по умолчанию
		/// </summary>
		ITable DefaultTable { get; }

		/// <summary>
		/// Устанавливает режим обслуживания для всех клиентов с данного подразделения
		/// </summary>
		CashServerRoutine ServiceMode { get; }

		/// <summary>
		/// Режим заказов (по транзакциям/по столам)
		/// </summary>
		bool IsTabMode { get; }

		/// <summary>
		/// Группа (название)
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Главный терминал группы
		/// </summary>
		ITerminal MainTerminal { get; }

		/// <summary>
		/// Терминалы-заглушки
		/// </summary>
		List<ITerminal> StandbyTerminals { get; }

		/// <summary>
		/// Секции ресторана
		/// </summary>
		List<IRestaurantSection> RestaurantSections { get; }

		/// <summary>
		/// Принтер по умолчанию
		/// </summary>
		IPrintingDevice DefaultPrinter { get; }

		/// <summary>
		/// Разрешить переопределение фискальной группы
		/// </summary>
		FiscalGroupOverrideType AllowFiscalGroupOverride { get; }

		/// <summary>
		/// Задавать вопрос кассиру.
		/// </summary>
		bool AskCashierForMultiCashRegisterPayment { get; }

		/// <summary>
		/// Задает переопределение фискальной группы в зависимости от типа производственного места
		/// </summary>
		Dictionary<ICookingPlaceType, List<IPointOfSale>> FiscalGroupOverrideByCookingPlaceType { get; }

		/// <summary>
		/// Переопределение фискальной группы для данного подразделения
		/// </summary>
		Dictionary<ICookingPlaceType, int> FiscalSectionMap { get; }

		/// <summary>
		/// Точки продаж для данного подразделения
		/// </summary>
		IEnumerable<IPointOfSale> PointsOfSale { get; } 

		/// <summary>
		/// Задает переопределение фискальной группы в зависимости от типа заказа
		/// </summary>
		Dictionary<IOrderType, List<IPointOfSale>> FiscalGroupOverrideByOrderType { get; }

		/// <summary>
		/// Тип оплаты по умолчанию
		/// </summary>
		IPaymentType DefaultPaymentType { get; }

		/// <summary>
		/// Типы оплаты, которые недоступны для данного подразделения
		/// </summary>
		List<IPaymentType> ExludedPaymentTypes { get; }

		/// <summary>
		/// Типы заказов, которые недоступны для данного подразделения
		/// </summary>
		List<IOrderType> ExcludedOrderTypes { get; }

		/// <summary>
		/// Скрывать напечатанные удаленные позиции на кухонном принтере 
		/// Ответ на риквест REST-1163
		/// </summary>
		bool HidePrintedDeletedProducts { get; }

		/// <summary>
		/// Показывать артикулы в чеках для клиента
		/// </summary>
		bool PrintArticleOnCheque { get; }

		/// <summary>
		/// Использовать меню с планшета
		/// </summary>
		bool UseTerminalMenu { get; }

		/// <summary>
		/// Включен режим привязки дисконтной карты к клиенту.
		/// </summary>
		bool ClientCardBindingModeEnabled { get; }

		/// <summary>
		/// [Печать служебного чека внутренних перемещений/приходов со склада/инвентаризации/с собственной печатной формы] 
		/// Печатать дополнительный чек для соисполнителя (гоффмана)
		/// </summary>
		bool ServicePrintAdditionalCheque { get; }

		/// <summary>
		/// Печатать при выходе в режим обслуживания
		/// </summary>
		bool ServicePrintOvaldeNexit { get; }
		
		/// <summary>
		/// Whether staff are notified about reservations.
		/// </summary>
		bool ShowReservesNotification { get; }

		/// <summary>
		/// Количество по максимальному номеру подачи
		/// </summary>
		int MaxCourseNumber { get; }

		/// <summary>
		/// Настройки недостачи блюд на точке
		/// </summary>
		IProductStocksSettings ProductStocksSettings { get; }

		/// <summary>
		/// Настройки ставок налогов ресторана.
		/// </summary>
		ITaxationSystemsSettings TaxationSystemsSettings { get; }
	   
		/// <summary>
		/// Подразделение, чьи недостачи учитывать для данного подразделения.
		/// </summary>
		IGroup ProductStocksMasterGroup { get; }
		
		/// <summary>
		/// Режим поиска гостя
		/// </summary>
		CustomerSearchMode SearchMode { get; }

		/// <summary>
		/// Перевести в сущность эталонной модели.
		/// </summary>
		Brarovo.Data.Group ConvertTo ();
	}
}
