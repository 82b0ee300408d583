/*
 * Records a cashier change: the current cashier, the previous one and an optional date, all set
 * together by the public constructor and each left null by the protected one.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SessionRotation")]
    public class SessionRotation
    {
        private User cashier;
        public User Cashier
        {
            get { return cashier; }
            set { cashier = value; }
        }

        private User prevCashier;
        public User PrevCashier
        {
            get { return prevCashier; }
            set { prevCashier = value; }
        }

        private DateTime? date;
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Constructor to be used by RPC code ONLY!
        /// </summary>
        protected SessionRotation() { }

        /// <summary>
        /// Arguments are stored as given with no null checks, so any of the three can be null.
        /// </summary>
        public SessionRotation(User cashier, User prevCashier, DateTime? date)
        {
            this.cashier = cashier;
            this.prevCashier = prevCashier;
            this.date = date;
        }
    }
}
