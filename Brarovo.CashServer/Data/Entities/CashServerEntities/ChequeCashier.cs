/*
 * Decides which user counts as the cashier for a cheque: either one chosen explicitly or, by flag,
 * whoever opened the cafe session, never both.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed class ChequeCashier
    {
        private readonly IUser selectedCashier;
        private readonly bool isEmployeeOpenedCafeSession;

        public ChequeCashier()
        {            
        }

        public ChequeCashier(IUser selectedCashier, bool isEmployeeOpenedCafeSession)
        {
            // Giving both sources at once is refused, so at most one of the two rules applies
            // later.
            if (selectedCashier != null && isEmployeeOpenedCafeSession)
                throw new ArgumentException("Cashier selected. Cashier can not be an employee who opened cafe session.");

            this.selectedCashier = selectedCashier;
            this.isEmployeeOpenedCafeSession = isEmployeeOpenedCafeSession;
        }

        public IUser TryGetCashier(ICafeSession cafeSession)
        {
            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");
            // The explicit cashier wins; otherwise the session opener is used only when the flag
            // is set, else null. The session must be non-null even when a cashier was selected.
            return selectedCashier ?? (isEmployeeOpenedCafeSession ? cafeSession.OpenedCashier : null);
        }

        public IUser GetSelectedCashier()
        {
            return selectedCashier;
        }
    }
}
