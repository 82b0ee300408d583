/*
 * Outcome of getting a bill number: success with or without a number, or failure.
 */
namespace Brarovo.CashServer.Services.Data
{
	public enum GetBillNumberResult
	{
		SuccessWithoutBillNumber,
		SuccessWithBillNumber,
		Fail
	}
}
