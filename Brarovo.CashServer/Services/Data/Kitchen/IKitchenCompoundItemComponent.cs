/*
 * Read-only part of a compound kitchen item, used as its primary or secondary component: a dish
 * with an amount, its modifiers, zero-amount modifier data and two event Guids.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenCompoundItemComponent
	{
		Guid Id { get; }
		IProduct Dish { get; }
		decimal Amount { get; }
		IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
		IReadOnlyList<IZeroAmountModifierData> ZeroAmountModifiersData { get; }
		Guid ItemSaleEventId { get; }
		Guid ItemCookingEventId { get; }
	}
}
