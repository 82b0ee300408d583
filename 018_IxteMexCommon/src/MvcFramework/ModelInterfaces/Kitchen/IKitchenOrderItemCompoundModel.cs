/*
 * A compound position exposes its modifier schema name, the modifiers common to both parts, and
 * its primary and secondary components, each with its own product and modifiers.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Информация о составной позиции в кухонном заказе.
	/// </summary>
	public interface IKitchenOrderItemCompoundModel : IKitchenOrderItemCookingModel, IActionLogDisplayable
	{
		string ModifierSchemaName { get; }
		IEnumerable<IKitchenOrderItemModifierModel> CommonModifiers { get; }
		IKitchenOrderItemCompoundComponentModel PrimaryComponent { get; }
		IKitchenOrderItemCompoundComponentModel SecondaryComponent { get; }
	}
}
