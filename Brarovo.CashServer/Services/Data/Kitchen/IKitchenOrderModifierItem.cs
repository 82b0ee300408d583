/*
 * Modifier form of a kitchen item: its dish and amount, primary sale and cooking event Guids with
 * optional secondary ones, a rank, and default-amount flags.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenOrderModifierItem : IKitchenOrderItem
	{
		bool AmountIndependentOfParentAmount { get; }
		bool IsHidden { get; }
		CompoundOrderRank OrderRank { get; }
		/// <summary>
		/// The secondary event ids are nullable, unlike the primary ones below.
		/// </summary>
		Guid? ItemSaleEventIdSecondary { get; }
		Guid? ItemCookingEventIdSecondary { get; }
		IProduct Dish { get; }
		Guid ItemSaleEventId { get; }
		Guid ItemCookingEventId { get; }
		decimal Amount { get; }
		int DefaultAmount { get; }
		bool HideIfDefaultAmount { get; }
	}
}
