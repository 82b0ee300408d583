namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// How dishes are selected on the kitchen screen.
	/// </summary>
	public enum DishesSelectionMode
	{
		ShortClickWithPopup,
		LongClickWithPopup,
		ShortClickNoPopup,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		Default,
		Group,
		Personal,
		// Members the V9 plug-in API maps (015 V9); numbered after the existing ones.
		All,
		Hot,
		Daily
	}
}
