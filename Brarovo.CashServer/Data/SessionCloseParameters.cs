/*
 * Holds the figures for closing a cash session: cash taken, cash left and the prior cash rest. It
 * also carries the auth data, the logged-in user and whether to print the register tape, and it
 * converts them to the Brarovo.Data form. CashTaking, CashRest and the print flag stay settable,
 * while the rest are fixed at construction.
 */
using Brarovo.CashServer.Data.Conversion;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Параметры закрытия смены
    /// </summary>
    public sealed class SessionCloseParameters : ISessionCloseParameters, IRmsCompatible<Brarovo.Data.SessionCloseParameters>
    {
        private decimal cashTaking;
        public decimal CashTaking
        {
            get { return cashTaking; }
            set { cashTaking = value; }
        }
        
        private decimal cashRest;
        public decimal CashRest
        {
            get { return cashRest; }
            set { cashRest = value; }
        }

        private readonly decimal cashRestPrior;
        public decimal CashRestPrior { get { return cashRestPrior; } }

        private readonly IAuthData auth;
        public IAuthData Auth { get { return auth; } }

        private readonly IUser loggedUser;
        public IUser LoggedUser { get { return loggedUser; } }
        
        private bool printCashRegisterTape;
        public bool PrintCashRegisterTape
        {
            get { return printCashRegisterTape; }
            set { printCashRegisterTape = value; }
        }

        /// <summary>
        /// Leaves the amounts at zero and the auth and user null. Those read-only values cannot be
        /// set afterwards.
        /// </summary>
        public SessionCloseParameters()
        {
        }
        
        public SessionCloseParameters(decimal cashTaking, decimal cashRest, decimal cashRestPrior,
            IAuthData authData, IUser loggedUser, bool printCashRegisterTape)
        {
            this.cashTaking = cashTaking;
            this.cashRest = cashRest;
            this.cashRestPrior = cashRestPrior;
            this.auth = authData;
            this.loggedUser = loggedUser;
            this.printCashRegisterTape = printCashRegisterTape;
        }

        /// <summary>
        /// Builds the Brarovo.Data counterpart, passing the cash rest through its constructor and
        /// the other values through initializers. Auth is cast to the concrete AuthData, so any
        /// other IAuthData implementation makes the cast throw.
        /// </summary>
        public Brarovo.Data.SessionCloseParameters ConvertTo()
        {
            return new Brarovo.Data.SessionCloseParameters(this.cashRest)
            {
                CashRestPrior = CashRestPrior,
                CashTaking = CashTaking,
                LoggedUser = LoggedUser.ConvertTo(),
                Auth = ((AuthData)Auth).NullSafeConvertTo<Brarovo.Data.AuthData>()
            };
        }
    }
}
