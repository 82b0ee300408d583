/*
 * Holds the cash figures and identity data that go with a session close: an optional cash taking
 * amount, a required cash rest, an optional prior cash rest, auth data and the logged user.
 * SessionCloseInfo carries one instance of it.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SessionCloseParameters")]
    public class SessionCloseParameters
    {
        private decimal? cashTaking;
        public decimal? CashTaking
        {
            get { return cashTaking; }
            set { cashTaking = value; }
        }

        /// <summary>
        /// Cash rest is a non-nullable decimal, unlike the other two amounts, so it reads 0 unless
        /// set.
        /// </summary>
        [HasDefaultValue]
        private decimal cashRest;
        public decimal CashRest
        {
            get { return cashRest; }
            set { cashRest = value; }
        }

        private decimal? cashRestPrior;
        public decimal? CashRestPrior
        {
            get { return cashRestPrior; }
            set { cashRestPrior = value; }
        }

        private AuthData auth;
        public AuthData Auth
        {
            get { return auth; }
            set { auth = value; }
        }

        private User loggedUser;
        public User LoggedUser
        {
            get { return loggedUser; }
            set { loggedUser = value; }
        }

        /// <summary>
        /// Constructor to be used by RPC code ONLY!
        /// </summary>
        protected SessionCloseParameters() { }

        public SessionCloseParameters(decimal? cashTaking, decimal cashRest, decimal? cashRestPrior, AuthData auth, User loggedUser)
        {
            this.cashTaking = cashTaking;
            this.cashRest = cashRest;
            this.cashRestPrior = cashRestPrior;
            this.auth = auth;
            this.loggedUser = loggedUser;
        }

        /// <summary>
        /// Sets only the cash rest; cash taking, prior cash rest, auth and logged user stay null.
        /// </summary>
        public SessionCloseParameters(decimal cashRest)
        {
            this.cashRest = cashRest;
        }
    }
}
