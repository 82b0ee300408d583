/*
 * Holds one IProductCookingStatusSettings for each product stage, from queued through four cooking
 * steps to served; eight getters in all.
 */
namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IProductCookingScenario
	{
		IProductCookingStatusSettings QueuedSettings { get; }
		IProductCookingStatusSettings ReadyForCookingSettings { get; }
		IProductCookingStatusSettings Cooking1Settings { get; }
		IProductCookingStatusSettings Cooking2Settings { get; }
		IProductCookingStatusSettings Cooking3Settings { get; }
		IProductCookingStatusSettings Cooking4Settings { get; }
		IProductCookingStatusSettings CompletedSettings { get; }
		IProductCookingStatusSettings ServedSettings { get; }
	}
}
