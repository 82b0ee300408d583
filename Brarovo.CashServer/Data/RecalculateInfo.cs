/*
 * Carries three cash-rest amounts together with a date, a user, a list of auth data and a list of
 * penalty users. The setters are internal, so only this assembly fills it, and Difference is
 * computed anew on each read.
 */
using Brarovo.CashServer.Services.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data
{
    public sealed class RecalculateInfo : IRecalculateInfo
    {
        decimal realCashRest;

        public decimal RealCashRest
        {
            get { return realCashRest; }
            internal set { realCashRest = value; }
        }

        decimal priorCashRest;

        public decimal PriorCashRest
        {
            get { return priorCashRest; }
            internal set { priorCashRest = value; }
        }

        decimal finalCashRest;

        public decimal FinalCashRest
        {
            get { return finalCashRest; }
            internal set { finalCashRest = value; }
        }

        /// <summary>
        /// Final minus real: for example, a final rest of 1000 and a real rest of 950 give 50; the
        /// result is negative when the real rest is larger.
        /// </summary>
        public decimal Difference
        {
            get { return FinalCashRest - RealCashRest; }
        }

        DateTime date;

        public DateTime Date
        {
            get { return date; }
            internal set { date = value; }
        }

        IUser user;

        public IUser User
        {
            get { return user; }
            internal set { user = value; }
        }

        /// <summary>
        /// Both lists start empty so callers can add to them without null checks, though the
        /// internal setters can replace them with another list or with null.
        /// </summary>
        List<IAuthData> auths = new List<IAuthData>();
        public List<IAuthData> Auths
        {
            get { return auths; }
            internal set { auths = value; }
        }

        List<IUser> penaltyUsers = new List<IUser>();
        public List<IUser> PenaltyUsers
        {
            get { return penaltyUsers; }
            internal set { penaltyUsers = value; }
        }
    }
}
