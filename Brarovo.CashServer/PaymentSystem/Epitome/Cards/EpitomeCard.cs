/*
 * Wraps an Epitome account number that cannot change after construction and converts it to the RMS
 * EpitomeCard. The parameterless constructor leaves AccountNumber null. Type exposes the constant
 * "epitome".
 */
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.PaymentSystem.Epitome.Cards
{
    public sealed class EpitomeCard : IRmsCompatible<Brarovo.Data.EpitomeCard>, ICardInfo
    {
        public const string Type = "epitome";

        readonly string accountNumber;

        public string AccountNumber
        {
            get
            { 
                return accountNumber;
            }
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
