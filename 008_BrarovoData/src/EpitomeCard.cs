using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Платежная карта Эпитома.
    /// </summary>
    [DataClass("EpitomeCard")]
    public class EpitomeCard : BaseCard
    {
        /// <summary>
        /// The only data this card adds to BaseCard; null after the serialization constructor.
        /// </summary>
        private string accountNumber;

        /// <summary>
        /// Для внутреннего использования при десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE !!!
        protected EpitomeCard()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="accountNumber">Номер счета.</param>
        public EpitomeCard(String accountNumber)
        {
            // Stored as given, with no check for null, empty text or format.
            this.accountNumber = accountNumber;
        }

        /// <summary>
        /// Номер счета.
        /// </summary>
        public String AccountNumber
        {
            get { return accountNumber; }
            set { accountNumber = value; }
        }
    }
}
