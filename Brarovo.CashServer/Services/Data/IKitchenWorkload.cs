/*
 * Read-only kitchen load for one cooking place type: workload minutes and cook count.
 */
namespace Brarovo.CashServer.Services.Data {
	public interface IKitchenWorkload {
		ICookingPlaceType CookingPlaceType { get; }
		int KitchenWorkloadInMinutes { get; }
		int CookCount { get; }
	}
}
