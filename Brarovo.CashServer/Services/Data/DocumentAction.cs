namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// What is being done with a document when it is opened.
	/// </summary>
	public enum DocumentAction
	{
		CreateAndEdit,
		View,
		Process,
		/// <summary>The document is deleted.</summary>
		Delete
	}
}
