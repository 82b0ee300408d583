using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.ItemsChanges;
using Brarovo.Framework.Common;
using KitchenOrderItemsChangesInfo = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges.KitchenOrderItemsChangesInfo;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// The shared set of all dishes on the kitchen screen, with change signals for filtering and
	/// for notifications.
	/// </summary>
	public interface IAllKitchenProductsModel : IDisposable
	{
		/// <summary>
		/// Флаг для переключения всех блюд на кухне в режим повторного вызова заказа.
		/// </summary>
		bool IsRecallMode { get; set; }

		/// <summary>
		/// Режим отображения время готовки продуктов в блоке.
		/// При преобладании в заказе каких-то блюд - иногда выгоднее отображать время общего приготовления ВСЕГО заказа,
		/// хотя в обычной ситуации - будет отображаться только время готовки конкретного блюда.
		/// </summary>
		CookingTimeDisplayMode CookingTimeDisplayMode { get; }

		/// <summary>
		/// Является ли текущее время пиковым.
		/// </summary>
		bool IsTimePeakNow { get; set; }

		/// <summary>
		/// Нужно ли учитывать график пиков.
		/// </summary>
		bool UseTimePeakScheduleNow { get; set; }

		/// <summary>
		/// Observable смены режимов появления блюд на кухне
		/// </summary>
		IObservable<Unit> RecallModeChangedObservable { get; }

		/// <summary>
		/// Возвращает все блюда на кухне. В том числе компаундовые и модификаторы.
		/// </summary>
		IEnumerable<IKitchenOrderItemCookingModel> AllProducts { get; }

		/// <summary>
		/// Сигнал на изменение множества фильтруемых блюд
		/// </summary>
		IObservable<KitchenOrderItemsChangesInfo> FilteredProductsSetChanged { get; }

		/// <summary>
		/// Сигнал об изменениях в статусах блюд на кухне, которые требуют уведомления с оповещением
		/// </summary>
		IObservable<KitchenOrderItemsChangesInfo> NotificationProductsChanged { get; }

		/// <summary>
		/// Сигнал о текущем состоянии фильтруемых блюд
		/// </summary>
		IObservable<KitchenOrderItemsChangesInfo> GetCurrentStateOfFilteredProductsObservable();

		/// <summary>
		/// Изменения среднего отклонения времени подачи, начиная с текущего значения.
		/// </summary>
		IObservable<TimeSpan> GetServeTimeAverageDeviationChangedWithInitialValue();

		/// <summary>
		/// Applies status changes as a preview. Each tuple holds the item, an optional new revision
		/// and the new status.
		/// </summary>
		void UpdateItemsStatusesPreview(
			IEnumerable<(IKitchenOrderItemModel, int?, ProductProcessingStatus)> items);

		/// <summary>
		/// Applies new amounts to items as a preview, one pair per item.
		/// </summary>
		void UpdateItemsAmountsPreview(IEnumerable<Pair<IKitchenOrderItemModel, decimal>> itemsWithNewAmount);

		/// <summary>
		/// Нужно ли отображать заранее отмененные блюда в ресторане
		/// </summary>
		bool IsShowDeletedProducts { get; }
	}
}
