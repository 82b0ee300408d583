/*
 * Wraps an account number as card info and converts it to a new Brarovo.Data.EpitomeCard that
 * carries the same number.
 */
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.PaymentSystem.Epitome.Cards
{
    public sealed class EpitomeCard : IRmsCompatible<Brarovo.Data.EpitomeCard>, 
        ICardInfo
	{
		public const string Type = "epitome";

        /// <summary>
        /// Null when the parameterless constructor is used, and ConvertTo passes that null on.
        /// </summary>
        private readonly string accountNumber;

        public string AccountNumber
        {
            get { return accountNumber; }
        }

        public EpitomeCard()
        {
            
        }

        public EpitomeCard(string accountNumber)
        {
            this.accountNumber = accountNumber;
        }

        Brarovo.Data.EpitomeCard IRmsCompatible<Brarovo.Data.EpitomeCard>.ConvertTo()
        {
            return new Brarovo.Data.EpitomeCard(AccountNumber);
        }
	}
}
