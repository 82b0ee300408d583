/*
 * Extends IOrderInfoModel with read-only locked-order data: base order entity, waiter, prepay and
 * change sums, discount and increase percents, discount string pairs, item models, payment lines,
 * VAT and increase flags, last print time, order type and initial guest count. Every member is
 * get-only.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderInfoModel : IOrderInfoModel
	{
		IBaseOrderEntity BaseOrder { get; }
		bool IsClosedOrder { get; }
		string WaiterName { get; }
		decimal PrepaySum { get; }
		decimal Change { get; }
		decimal DiscountItemPercent { get; }
		decimal IncreaseItemPercent { get; }
		ICollection<Pair<string, string>> DiscountItems { get; }
		ICollection<ILockedOrderItemModel> Items { get; }
		ICollection<string> PaymentItems { get; }
		bool IsVatIncluded { get; }
		bool IsAverageIncrease { get; }
		DateTime? LastPrintTime { get; }
		IOrderType OrderType { get; }
		int InitialGuestCount { get; }
	}
}
