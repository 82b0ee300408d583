/*
 * Card info whose number, secret and discount percent match the arguments that
 * ILuckyTicketDiscountType.CreateDiscountItem takes.
 */
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data
{
	public interface ILuckyTicketCard : ICardInfo {
		string CardNumber { get; }
		string CardSecret { get; }
		decimal DiscountPercent { get; }
	}
}
