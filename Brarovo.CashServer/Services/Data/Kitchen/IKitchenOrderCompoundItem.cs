/*
 * A cooking item built from two IKitchenCompoundItemComponent parts, primary and secondary, plus a
 * modifier schema and a list of common modifiers.
 */
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenOrderCompoundItem : IKitchenOrderCookingItem
	{
		IModifierSchema ModifierSchema { get; }
		IReadOnlyList<IKitchenOrderModifierItem> CommonModifiers { get; }
		IKitchenCompoundItemComponent PrimaryComponent { get; }
		IKitchenCompoundItemComponent SecondaryComponent { get; }
	}
}
