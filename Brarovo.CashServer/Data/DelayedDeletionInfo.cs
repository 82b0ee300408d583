/*
 * Records the cashier and the cash register tied to a delayed deletion. Both values are set once
 * in the constructor and exposed only through read-only getters.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    public sealed class DelayedDeletionInfo : IDelayedDeletionInfo
    {
        /// <summary>
        /// The field is declared as an interface type, and the attribute names User as its concrete
        /// type.
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IUser cashier;
        [DefaultType(typeof(CashRegister))]
        private readonly ICashRegister cashRegister;

        public IUser Cashier
        {
            get
            {
                return cashier;
            }
        }

        public ICashRegister CashRegister
        {
            get
            {
                return cashRegister;
            }
        }

        /// <summary>
        /// The parameterless constructor is private and leaves both fields null.
        /// </summary>
        private DelayedDeletionInfo()
        {

        }

        /// <summary>
        /// Neither argument is checked for null.
        /// </summary>
        public DelayedDeletionInfo(IUser cashier, ICashRegister cashRegister)
        {
            this.cashier = cashier;
            this.cashRegister = cashRegister;
        }
    }
}
