/*
 * Defines the abstract base for transactions whose counteragent sits on the from side: the
 * constructor forwards to CafeSessionTransaction with no counteragent on the to side. ConvertTo
 * builds a server CounteragentTransaction by running the WriteFields chain on a fresh instance.
 * WriteFields then clears the attendance entry and schedule item on that destination.
 */
using LinqToDB.Mapping;
using Brarovo.Data;
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    public abstract class CounteragentTransaction : CafeSessionTransaction, IRmsCompatible<Brarovo.Data.CounteragentTransaction>, ICounteragentTransaction
    {
        protected CounteragentTransaction()
        {
        }

        protected CounteragentTransaction(DateTime date, IUser counteragentFrom, IAccount accountFrom,
            IAccount accountTo, decimal sum, TransactionType type,
            Guid? sessionId, int? sessionNum, IUser cashier, IAuthData auth, Guid? causeEventId,
            ICashDrawer externalCashDrawer)
            : base(date, type, accountFrom, accountTo, sum, counteragentFrom, null, cashier, sessionId, sessionNum, auth, causeEventId, externalCashDrawer)
        {
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            var dstCast = destination as Brarovo.Data.CounteragentTransaction;
            if (dstCast == null)
                return;
            // These two fields are set to null explicitly after the base classes have written
            // theirs.
            dstCast.AttendanceEntry = null;
            dstCast.ScheduleItem = null;
        }

        /// <summary>
        /// The new modifier hides an inherited ConvertTo, so a call through a base-typed reference
        /// runs the hidden member, not this one.
        /// </summary>
        public new Brarovo.Data.CounteragentTransaction ConvertTo()
        {
            var destination = new Brarovo.Data.CounteragentTransaction();
            WriteFields(destination);
            return destination;
        }
    }
}
