/*
 * Card type based on BaseCard that adds an account number string.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EpitomeCard")]
    public class EpitomeCard : BaseCard
    {
        #region Fields

        private string accountNumber;
        #endregion

        /// <summary>
        /// Protected, so outside code has to pass an account number, though null is still accepted.
        /// </summary>
        protected EpitomeCard()
        { }

        public EpitomeCard(string accountNumber)
        {
            this.accountNumber = accountNumber;
        }

        #region Properties
        public string AccountNumber
        {
            get { return accountNumber; }
            set { accountNumber = value; }
        }
        #endregion
    }
}
