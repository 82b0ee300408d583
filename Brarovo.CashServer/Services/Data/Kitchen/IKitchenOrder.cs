using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// An order as seen by the kitchen. The remote fields describe orders received from another
	/// cash server.
	/// </summary>
	public interface IKitchenOrder : ISynchronizedFrontEntity, IRootEntity
	{
		Guid BaseOrderId { get; }

		/// <summary>
		/// Null means no manual status is set.
		/// </summary>
		OrderProcessingStatus? ManualStatus { get; }

		/// <summary>
		/// External orders carry ExternalNumber.
		/// </summary>
		bool IsExternal { get; }
		string ExternalNumber { get; }

		bool IsDeliveryOrder { get; }

		int Number { get; }
		IOrderType OrderType { get; }
		IUser Waiter { get; }
		ITable Table { get; }
		IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
		IReadOnlyList<IKitchenOrderCombo> Combos { get; }
		string TabName { get; }
		DateTime LastKdsChangeTime { get; }
		DateTime OrderOpenTime { get; }

		/// <summary>
		/// The initial and actual guest counts are kept apart, so changes to the guest count can be
		/// seen.
		/// </summary>
		int InitialGuestsCount { get; }
		int ActualGuestsCount { get; }

		/// <summary>
		/// Идентификатор локальной кассы, на которой создан заказ.
		/// </summary>
		Guid RemoteMainCashId { get; }

		/// <summary>
		/// Идентификатор, выданный серверу KKM для данного заказа при приеме.
		/// </summary>
		Guid RemoteId { get; }

		/// <summary>
		/// Ревизия данного заказа на локальной кассе, при изменении состава блюд должна обновляться.
		/// </summary>
		int RemoteRevision { get; }

		/// <summary>
		/// Признак того, что заказ пришел с другого сервера KKM, 
		/// то есть печатать блюда локально не непужно.
		/// </summary>
		bool IsRemote { get; }

		/// <summary>
		/// Marks the order as top cooking priority. CookingPriority gives the order's priority as a
		/// number.
		/// </summary>
		bool IsTopCookingPriority { get; }

		int CookingPriority { get; }

		string OriginName { get; }

		string DeliveryComment { get; }

		DateTime? DeliveryTime { get; }

		/// <summary>
		/// Extra data keyed by string. The dictionary is mutable.
		/// </summary>
		Dictionary<string, ExternalDataItem> ExternalData { get; }

		/// <summary>
		/// Возвращает id заказа в формате ViewBaseOrderId, куда заказ был сгруппирован на ПЗ.
		/// </summary>
		Guid? GroupKitchenOrderId { get; }

		/// <summary>
		/// Base order id on the cash server the order came from.
		/// </summary>
		Guid RemoteOrderBaseOrderId { get; }

		/// <summary>
		/// Times when the order entered each kitchen status. Null means the status has not been
		/// reached.
		/// </summary>
		IKitchenOrderStatusTransitions StatusTransitions { get; }
	}
}
