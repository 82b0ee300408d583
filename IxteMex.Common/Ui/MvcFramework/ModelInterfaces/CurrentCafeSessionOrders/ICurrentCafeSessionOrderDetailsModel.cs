/*
 * Disposable details view of one order in the current cafe session, filled from an order entity
 * through Update. It exposes header fields such as number, table, waiter, guests, type and open
 * time. It also gives item and info lines, and sums with discount and increase percentages, prepay
 * and total.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders
{
	public interface ICurrentCafeSessionOrderDetailsModel : IDisposable
	{
		void Update(IBaseOrderEntity order);

		string GuestsAmount { get; }
		bool IsTableService { get; }
		string Type { get; }
		DateTime OpenTime { get; }
		ICollection<IClosedOrderInfoItemModel> InfoItems { get; }
		
		int? CafeSessionNumber { get; }
		int Number { get; }
		int? TableNumber { get; }
		string WaiterName { get; }
		ICollection<IClosedOrderItemModel> Items { get; }
		decimal Sum { get; }
		decimal DiscountItemPercent { get; }
		decimal IncreaseItemPercent { get; }
		bool IsAverageIncrease { get; }
		decimal PrepaySum { get; }
		decimal TotalSum { get; }
	}
}
