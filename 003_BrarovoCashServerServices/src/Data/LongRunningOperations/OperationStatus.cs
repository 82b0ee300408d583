namespace Brarovo.CashServer.Services.Data.LongRunningOperations
{
	/// <summary>
	/// Values follow declaration order, with New as 0.
	/// </summary>
	public enum OperationStatus
	{
		New,
		InProgress,
		Completed
	}
}
