/*
 * Inputs for closing a cash session; cash rest and taking are settable, while the prior rest is
 * read-only.
 */
using Brarovo.Data.Attributes;

namespace Brarovo.CashServer.Services.Data
{
	public interface ISessionCloseParameters
	{
		IAuthData Auth { get; }
		decimal CashRest { get; set; }
		decimal CashRestPrior { get; }
		decimal CashTaking { get; set; }
		IUser LoggedUser { get; }
		bool PrintCashRegisterTape { get; }
		Brarovo.Data.SessionCloseParameters ConvertTo();
	}
}
