/*
 * Holds what the guest-lookup card parser returns for a swiped card: the found card number and
 * that guest's user data, both settable.
 */
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Core.CardParser
{
	public class BraratroCard5Card : ICardInfo
	{
		public BraratroCard5Card(string number, UserData userData)
		{
			CardNumber = number;
			UserData = userData;
		}

		public string CardNumber { get; set; }

		public UserData UserData { get; set; }
	}
}
