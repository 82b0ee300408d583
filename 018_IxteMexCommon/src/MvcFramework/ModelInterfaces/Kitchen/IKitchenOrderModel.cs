using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.ItemsChanges;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// An order on the kitchen screen. Its items are updated through the preview methods.
	/// </summary>
	public interface IKitchenOrderModel : IDisposable
	{
		/// <summary>
		/// The order type.
		/// </summary>
		IOrderType OrderType { get; }
		/// <summary>
		/// The table of the order.
		/// </summary>
		ITableModel Table { get; }
		/// <summary>
		/// The waiter of the order.
		/// </summary>
		IWaiterModel Waiter { get; }
		/// <summary>
		/// The order number.
		/// </summary>
		int Number { get; }
		/// <summary>
		/// The external order number.
		/// </summary>
		string ExternalNumber { get; }
		/// <summary>
		/// The tab name.
		/// </summary>
		string TabName { get; }
		/// <summary>
		/// When the order was opened.
		/// </summary>
		DateTime OrderOpenTime { get; }
		/// <summary>
		/// The number of guests when the order was opened.
		/// </summary>
		int InitialGuestsCount { get; }
		/// <summary>
		/// The name of the order's origin.
		/// </summary>
		string OriginName { get; }
		/// <summary>
		/// The delivery comment.
		/// </summary>
		string DeliveryComment { get; }
		/// <summary>
		/// The identifier of the order.
		/// </summary>
		Guid Id { get; }
		/// <summary>
		/// Whether this is a delivery order.
		/// </summary>
		bool IsDeliveryOrder { get; }
		/// <summary>
		/// Whether the order has top cooking priority.
		/// </summary>
		bool IsTopCookingPriority { get; }
		/// <summary>
		/// The cooking priority of the order.
		/// </summary>
		int CookingPriority { get; }
		/// <summary>
		/// Reports a set of integers each time the order's items change.
		/// </summary>
		IObservable<HashSet<int>> ItemsUpdateNotifications { get; }

		/// <summary>
		/// Обновляет блюда на кухне в соответствии с параметрами <paramref name="items"/>
		/// Отмечает в <paramref name="changesCollector"/> все изменяемые продукты
		/// </summary>
		/// <param name="changesCollector">Изменения в продуктах, вызванные обновлением</param>
		/// <param name="items">Множество элементов для обновления статусов</param>
		/// <param name="dateTimeNow">Текущее время, в объектах даты</param>
		/// <param name="timeStampNow">Текущее время, в тиках</param>
		/// <param name="isTimePeak">Является ли текущее время пиковым</param>
		void UpdateItemsStatusPreview(
			IKitchenOrderItemsChangesCollector changesCollector,
			IEnumerable<(IKitchenOrderItemModel, int?, ProductProcessingStatus)> items,
			DateTime dateTimeNow,
			TimeStamp timeStampNow,
			bool isTimePeak);

		/// <summary>
		/// Applies new amounts to the order's items as a preview.
		/// </summary>
		void UpdateItemsAmountsPreview(IEnumerable<Pair<IKitchenOrderItemModel, decimal>> itemsWithNewAmount);
	}
}
