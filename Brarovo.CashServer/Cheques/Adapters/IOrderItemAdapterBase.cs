/*
 * Members shared by product and modifier adapters: names, code, amount, underlying dish order
 * entries and the restaurant section.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Cheques.Adapters {
	internal interface IOrderItemAdapterBase {
		string Name { get; }
		string KitchenName { get; }
		string Code { get; }
		decimal Amount { get; }
		IEnumerable<IDishOrderEntry> BaseOrderEntries { get; }
		IRestaurantSection CookingPlace { get; }
	}
}
