namespace Brarovo.CashServer.Services.Data.Documents
{
	/// <summary>
	/// FromCookingPlaceType picks the store from the cooking place type instead of from a list.
	/// </summary>
	public enum StoreSelectionMode
	{
		NotApplicable,
		FromList,
		FromCookingPlaceType
	}
}
