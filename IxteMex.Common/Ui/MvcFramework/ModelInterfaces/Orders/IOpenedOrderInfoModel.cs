using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Attributes.Contracts;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders
{
	/// <summary>
	/// Summary of one open order for lists of orders, with time-dependent and alert state that
	/// callers refresh themselves.
	/// </summary>
	public interface IOpenedOrderInfoModel : IOrderInfoModel
	{
		IReadOnlyObservableCollection<ITableModel> Tables { get; }

		/// <summary>
		/// Only products that have not been deleted, with compound dishes included.
		/// </summary>
		IReadOnlyObservableCollection<IOrderInfoItem> NotDeletedProductsWithCompounds { get; }

		IReadOnlyObservableCollection<IOrderInfoSimpleItem> NotDeletedSimpleItems { get; }

		string OriginName { get; }

		string ExternalNumber { get; }

		/// <summary>
		/// Есть ли предместная оплата?
		/// </summary>
		bool IsOrderPrepaid { get; }

		/// <summary>
		/// Есть ли пробитые фискальные платежи?
		/// </summary>
		bool HasProcessedFiscalPayments { get; }

		bool HasPrintedNotDeletedProducts { get; }

		/// <summary>
		/// В данный момент происходит обновление заказа
		/// </summary>
		bool IsUpdating { get; }

		IBaseOrder BaseOrder { get; }
		IReadOnlyObservableCollection<IAlertModel> Alerts { get; }

		void UpdateDiscountsAndTotalSum();
		/// <summary>
		/// Refreshes the values shown from the clock, such as how long the order has been open, for
		/// the time passed in.
		/// </summary>
		void UpdateTimeDependentProperties(DateTime now);
		void UpdateHasFiscalizationError();
		/// <summary>
		/// Alerts depend on the time passed in, so they must be recalculated as the clock moves on.
		/// </summary>
		void RecalcAlerts(DateTime now);

		/// <summary>
		/// Marked as the identity of this model.
		/// </summary>
		[Identity]
		Guid ReserveId { get; }

		TableServiceState State { get; }

		/// <summary>
		/// Время с открытия оплаты начислениями по часам
		/// </summary>
		TimeSpan? StartedTimePayServiceTimeToShow { get; }

		IWaiterModel Waiter { get; }

		/// <summary>
		/// Счет
		/// </summary>
		bool IsBill { get; }

		bool IsEmpty { get; }

		bool HaveNotDeletedProducts { get; }

		ITableModel FirstTable { get; }

		ISectionModel Section { get; }

		/// <summary>
		/// Позиция в списке заказов. 0 - если в списке нет заказа.
		/// </summary>
		int PositionInWaiterOrders { get; }

		bool CanDelete { get; }

		/// <summary>
		/// Есть ли пробитые фискальные платежи с ошибкой фискализации?
		/// </summary>
		bool HasFiscalizationError { get; }

		/// <summary>
		/// Не собран ли уже чек по данному заказу
		/// </summary>
		bool IsFiscalizedBeforePayment { get; }

		/// <summary>
		/// Имена всех неудаленных блюд с учетом транзитий
		/// </summary>
		IReadOnlyCollection<string> ProductNamesSearchList { get; }
		decimal PrepaySum { get; }

		/// <summary>
		///	Имя привязанного к данному заказу гостя
		/// </summary>
		string BoundCustomerName { get; }

		/// <summary>
		/// Название закладки
		/// </summary>
		string TabName { get; }

		TimeSpan TimeSinceOrderOpenedToShow { get; }

		/// <summary>
		/// One flag per course of the order.
		/// </summary>
		IReadOnlyCollection<bool> CourseStates { get; }
		int InitialGuestCount { get; }
	}

	public interface IOrderInfoItem : Brarovo.Framework.Data.IEntity
	{
		string Name { get; }

		decimal Amount { get; }

		OrderProductState State { get; }

		DateTime? CookingStartTime { get; }

		DateTime? CookingFinishTime { get; }

		IOpenedOrderInfoModel Order { get; }
	}

	public interface IOrderInfoSimpleItem
	{
		OrderProductState State { get; }
		string Name { get; }
		decimal Amount { get; }
	}
}
