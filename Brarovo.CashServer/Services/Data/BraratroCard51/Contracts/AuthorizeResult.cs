/*
 * Holds the user data and card number from an authorization, set once in the constructor; neither
 * is checked for null.
 */
namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public class AuthorizeResult
	{
		public AuthorizeResult(UserData userData, string cardNumber)
		{
			UserData = userData;
			CardNumber = cardNumber;
		}

		public UserData UserData { get; private set; }
		public string CardNumber { get; private set; }
	}
}
