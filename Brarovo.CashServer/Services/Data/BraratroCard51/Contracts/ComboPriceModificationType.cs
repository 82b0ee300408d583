namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	/// <summary>
	/// How a combo price is changed.
	/// </summary>
	public enum ComboPriceModificationType
	{
		FixedPrice,
		FixedPositionPrice,
		CheapestProductDiscountPercent,
		MostExpensiveProductDiscountPercent,
		DiscountPercent,
		FixedCustomPositionPrice,

		/// <summary>No price change of the combo's own (RMS combos).</summary>
		Unknown,

		// The card server's kinds (005 BraratroCard51ResponseConverter).
		ToAmount,
		ToPercentage,
		PerMinuteToAmount,
		PerMinuteToPercentage,
		ReplaceAmount,
		ReplacePerMinuteAmount
	}
}
