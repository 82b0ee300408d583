/*
 * The cash rest a user entered, paired with that user.
 */
namespace Brarovo.CashServer.Services.Data
{
	public interface IUncompleteRecalculateInfo
	{
		decimal EnteredCashRest { get; }
		IUser User { get; }
	}
}
