/*
 * Describes a modifier by product, rank and default amount, and has no amount of its own, unlike
 * IKitchenOrderModifierItem.
 */
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IZeroAmountModifierData
	{
		IProduct Product { get; }
		CompoundOrderRank OrderRank { get; }
		int DefaultAmount { get; }
		bool AmountIndependentOfParentAmount { get; }
		bool HideIfDefaultAmount { get; }
	}
}
