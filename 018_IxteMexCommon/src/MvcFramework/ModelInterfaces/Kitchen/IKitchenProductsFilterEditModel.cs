using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Представляет из себя модель фильтра панели кухня
	/// </summary>
	public interface IKitchenProductsFilterEditModel : IDisposable
	{
		/// <summary>
		/// Показывать продукты всех статусов
		/// </summary>
		bool ShowAllStatusProducts { get; }

		/// <summary>
		/// Показывать все продукты цехов
		/// </summary>
		bool ShowAllSectionsProducts { get; }

		/// <summary>
		/// Количество всех продуктов в модели без учета фильтрации цехов и статусов
		/// </summary>
		int AllProductsCount { get; }

		/// <summary>
		/// Модель выбранного цеха
		/// </summary>
		IKitchenSectionFilterModel SelectedSection { get; set; }

		/// <summary>
		/// Модель выбранного обычного статуса
		/// </summary>
		IKitchenStatusFilterModel SelectedRegularStatus { get; set; }

		/// <summary>
		/// Модель выбранного статуса перезапуска
		/// </summary>
		IKitchenStatusFilterModel SelectedRecallStatus { get; set; }

		/// <summary>
		/// Все статусы выбраны
		/// </summary>
		bool IsAllStatusesSelected { get; set; }

		/// <summary>
		/// Все кухни выбраны
		/// </summary>
		bool IsAllSectionsSelected { get; set; }

		/// <summary>
		/// Режим пиковой загрузки
		/// </summary>
		bool IsTimePeak { get; set; }
		
		/// <summary>
		/// Режим пиковой загрузки по расписанию
		/// </summary>
		bool IsTimePeakBySchedule { get; set; }

		/// <summary>
		/// Признак использования пиковых времен по расписанию
		/// </summary>
		bool UseTimePeakSchedule { get; set; }

		/// <summary>
		/// Режим пиковой загрузки выбран
		/// </summary>
		bool IsTimePeakSelected { get; set; }

		/// <summary>
		/// Использование пиковых времен по расписанию выбрано
		/// </summary>
		bool UseTimePeakScheduleSelected { get; set; }

		/// <summary>
		/// Отображение оставшегося времени приготовления выбрано
		/// </summary>
		bool DisplayRemainingCookingTimeSelected { get; set; }

		/// <summary>
		/// Отображать оставшееся время приготовления
		/// </summary>
		bool DisplayRemainingCookingTime { get; set; }

		/// <summary>
		/// Показывать статус "Отдано"
		/// </summary>
		bool ShowServedStatus { get; }

		/// <summary>
		/// Модели кухонь
		/// </summary>
		IEnumerable<IKitchenSectionFilterModel> Sections { get; }

		/// <summary>
		/// Агрегированный статус перезапуска
		/// </summary>
		KitchenProductStatusFilter AggregatedRecallStatus { get; }

		/// <summary>
		/// Агрегированный обычный статус
		/// </summary>
		KitchenProductStatusFilter AggregatedRegularStatus { get; }

		/// <summary>
		/// Агрегированный тип обслуживания
		/// </summary>
		KitchenServiceTypeFilter AggregatedServiceType { get; }

		/// <summary>
		/// Агрегированный тип данных заказа
		/// </summary>
		KitchenOrderDataFilter AggregatedOrderData { get; }
		
		/// <summary>
		/// Модели видимых статусов
		/// </summary>
		IEnumerable<IKitchenStatusFilterModel> VisibleStatusModels { get; }

		/// <summary>
		/// Модель статуса Принят
		/// </summary>
		IKitchenStatusFilterModel QueuedStatusModel { get; }

		/// <summary>
		/// Модель статуса Готов к приготовлению
		/// </summary>
		IKitchenStatusFilterModel ReadyForCookingStatusModel { get; }

		/// <summary>
		/// Модель статуса Начал готовить стадия 1
		/// </summary>
		IKitchenStatusFilterModel Cooking1StatusModel { get; }

		/// <summary>
		/// Модель статуса Начал готовить стадия 2
		/// </summary>
		IKitchenStatusFilterModel Cooking2StatusModel { get; }

		/// <summary>
		/// Модель статуса Начал готовить стадия 3
		/// </summary>
		IKitchenStatusFilterModel Cooking3StatusModel { get; }

		/// <summary>
		/// Модель статуса Начал готовить стадия 4
		/// </summary>
		IKitchenStatusFilterModel Cooking4StatusModel { get; }

		/// <summary>
		/// Модель статуса Готов к выдаче
		/// </summary>
		IKitchenStatusFilterModel ReadyForServingStatusModel { get; }

		/// <summary>
		/// Модель статуса Отдано
		/// </summary>
		IKitchenStatusFilterModel ServedStatusModel { get; }

		/// <summary>
		/// Модель типа обслуживания Обычный
		/// </summary>
		IKitchenServiceTypeFilterModel CommonServiceTypeModel { get; }

		/// <summary>
		/// Модель типа обслуживания Доставка
		/// </summary>
		IKitchenServiceTypeFilterModel DeliveryServiceTypeModel { get; }

		/// <summary>
		/// Модель типа обслуживания Самовывоз
		/// </summary>
		IKitchenServiceTypeFilterModel DeliveryPickupServiceTypeModel { get; }

		/// <summary>
		/// Модели данных заказа
		/// </summary>
		IEnumerable<IKitchenOrderDataFilterModel> OrderDataFilters { get; }

		/// <summary>
		/// Обновить выделения
		/// </summary>
		/// <param name="regularStatus">Модель обычного статуса</param>
		/// <param name="recallStatus">Модель статуса перезапуска</param>
		/// <param name="section">Модель цеха</param>
		/// <param name="isAllStatuses">Все статусы выделены</param>
		/// <param name="isAllSections">Все цеха выделены</param>
		/// <param name="useTimePeakSchedule">Использовать пиковые времена по расписанию</param>
		void UpdateSelected(IKitchenStatusFilterModel regularStatus, IKitchenStatusFilterModel recallStatus, IKitchenSectionFilterModel section,
			bool isAllStatuses = false, bool isAllSections = false, bool useTimePeakSchedule = false);
	}
}
