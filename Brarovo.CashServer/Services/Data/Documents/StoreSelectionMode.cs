namespace Brarovo.CashServer.Services.Data.Documents
{
	/// <summary>
	/// FromCookingPlaceType picks the store from the cooking place type instead of from a list.
	/// </summary>
	public enum StoreSelectionMode
	{
		NotApplicable,
		FromList,
		FromCookingPlaceType,
		// Named by 005's Invoice (a store picked from a department drop list).
		DropListDepartment
	}
}
