/*
 * One component of a compound kitchen item: its product, amount, id, its own modifiers and whether
 * it is the primary component.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenOrderItemCompoundComponentModel
	{
		decimal Amount { get; }
		Guid Id { get; }
		bool IsPrimary { get; }
		IProductModel Product { get; }
		IEnumerable<IKitchenOrderItemModifierModel> Modifiers { get; }
	}
}
