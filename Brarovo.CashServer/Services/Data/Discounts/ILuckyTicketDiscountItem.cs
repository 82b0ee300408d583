namespace Brarovo.CashServer.Services.Data.Discounts
{
	/// <summary>
	/// Скидка с информацией о талоне. Нужно для отображения информации о талоне на печтном чеке.
	/// </summary>
	public interface ILuckyTicketDiscountItem : IDiscountItem
	{
		/// <summary>
		/// Ticket data kept on the discount so it can be printed on the receipt.
		/// </summary>
		string CardNumber { get; }
		string CardSecret { get; }
		decimal DiscountPercent { get; }
	}
}
