/*
 * Links a combo to its kitchen items by listing their Guids rather than holding the items
 * themselves.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenOrderCombo
	{
		Guid Id { get; }
		IOrderCombo Combo { get; }
		IReadOnlyList<Guid> Items { get; }
	}
}
