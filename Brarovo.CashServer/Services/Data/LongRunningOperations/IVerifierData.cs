/*
 * Two optional cash sums, one before and one after.
 */
namespace Brarovo.CashServer.Services.Data.LongRunningOperations
{
	public interface IVerifierData
	{
		decimal? CashSumBefore { get; }
		decimal? CashSumAfter { get; }
	}
}
