/*
 * Immutable holder for the cashier, operation time, cafe session and report flag, so that they
 * travel together into cheque building.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Views.Cheques
{
    internal sealed class CashChequeData
    {
        private readonly bool isForReport;
        private readonly IUser cashier;
        private readonly DateTime operationTime;
        private readonly ICafeSession session;

        internal CashChequeData(bool isForReport, IUser cashier, DateTime operationTime, ICafeSession session)
        {
            // Only the session is required; cashier is stored without a null check, and
            // operationTime is kept exactly as given.
            if (session == null)
                throw new ArgumentNullException("session");

            this.isForReport = isForReport;
            this.cashier = cashier;
            this.operationTime = operationTime;
            this.session = session;
        }

        internal bool IsForReport
        {
            get { return isForReport; }
        }

        internal IUser Cashier
        {
            get { return cashier; }
        }

        internal DateTime OperationTime
        {
            get { return operationTime; }
        }

        internal ICafeSession Session
        {
            get { return session; }
        }
    }
}
