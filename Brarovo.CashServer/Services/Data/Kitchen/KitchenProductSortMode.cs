/*
 * Two values; Default is 0 and is also the enum's default value.
 */
namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public enum KitchenProductSortMode
	{
		Default,
		FastCode
	}
}
