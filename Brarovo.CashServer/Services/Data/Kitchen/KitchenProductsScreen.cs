/*
 * ByStatus and Default both equal ByProducts (0), so all three compare equal; ByOrder is 1 and
 * ByServe is 2.
 */
namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public enum KitchenProductsScreen
	{
		ByProducts,
		ByStatus = ByProducts,
		ByOrder,
		ByServe,
		Default = ByStatus
	}
}
