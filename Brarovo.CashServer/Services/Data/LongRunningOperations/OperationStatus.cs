namespace Brarovo.CashServer.Services.Data.LongRunningOperations
{
	/// <summary>
	/// Values follow declaration order, with New as 0.
	/// </summary>
	public enum OperationStatus
	{
		New,
		InProgress,
		Completed,
		// The ends of an operation that the order service's close and storno steps record and
		// no member above stands for; appended, numbers after the existing ones.
		Failed,
		Canceled
	}
}
