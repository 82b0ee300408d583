using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Cheques
{
    /// <summary>
    /// Данные для печати чека.
    /// </summary>
    internal sealed class CashChequeData
    {
        /// <summary>
        /// Данные для печати чека.
        /// </summary>
        /// <param name="isForReport">Данный чек предназначен для отчета</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="operationTime">Время проведения операции</param>
        internal CashChequeData(bool isForReport, IUser cashier, DateTime operationTime, ICafeSession session)
        {
            // Only the session is required; cashier may be null.
            if (session == null)
                throw new ArgumentNullException(nameof(session));

            IsForReport = isForReport;
            Cashier = cashier;
            OperationTime = operationTime;
            Session = session;
        }

        /// <summary>
        /// Данный чек предназначен для отчета
        /// </summary>
        internal bool IsForReport { get; }

        /// <summary>
        /// Кассир
        /// </summary>
        internal IUser Cashier { get; }

        internal DateTime OperationTime { get; }

        internal ICafeSession Session { get; }
    }
}
