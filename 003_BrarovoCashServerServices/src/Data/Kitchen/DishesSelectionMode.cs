namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// How dishes are selected on the kitchen screen.
	/// </summary>
	public enum DishesSelectionMode
	{
		ShortClickWithPopup,
		LongClickWithPopup,
		ShortClickNoPopup
	}
}
