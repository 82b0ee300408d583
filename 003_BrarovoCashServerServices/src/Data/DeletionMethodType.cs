namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// How the cost of deleted items is written off, if at all.
	/// </summary>
	public enum DeletionMethodType
	{
		NonWriteoff,
		WriteoffToEmployee,
		WriteoffToCafe
	}
}
