namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// How the cost of deleted items is written off, if at all.
	/// </summary>
	public enum DeletionMethodType
	{
		NonWriteoff,
		WriteoffToEmployee,
		WriteoffToCafe,
		// The deletion kinds the cheque templates' converter (005 Cheques/Razor/EnumConverters) names.
		Deleted,
		Cancelled,
		Returned
	}
}
