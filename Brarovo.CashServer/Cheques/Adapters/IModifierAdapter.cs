/*
 * Adds a product reference and an IsAmountAbsolute flag to the shared item members.
 */
namespace Brarovo.CashServer.Cheques.Adapters {
	internal interface IModifierAdapter : IOrderItemAdapterBase {
		IProductAdapter Product { get; }
		bool IsAmountAbsolute { get; }
	}
}
