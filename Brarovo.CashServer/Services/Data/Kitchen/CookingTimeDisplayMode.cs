/*
 * Two values; ElapsedTime is 0 and therefore the default when unset.
 */
namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public enum CookingTimeDisplayMode
	{
		ElapsedTime,
		RemainingTime
	}
}
