/*
 * Extends the cafe session wizard with what closing needs: personal sessions, waiter debt flags
 * and text, and numpad inputs for recalculation and payout. It also holds the Z report markup, the
 * cash drawer holder, and flags that decide where going back, cancelling, closing or shutting down
 * is allowed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
    public interface ICloseCafeSessionWizardModel : ICafeSessionWizardModel, IDisposable
    {
        IEnumerable<IPersonalSessionCloseInfoModel> PersonalSessions { get; }

        bool HasWaiterDebts { get; }

        bool HasWaiterDebtsForCurrentCashRegister { get; }

        IMoneyValueInputModel RecalculateNumpadState { get; }

        IMoneyValueInputModel PayOutNumpadState { get; }

        string WaitersDebtsString { get; set; }

        bool CanCloseCafeSession { get; set; }

        bool CanGoBackOnReports { get; set; }

        bool CanCancelOnReports { get; set; }

        bool CanCancelOnEncashment { get; set; }

        /// <summary>
        /// Held as an XElement, so the report is kept as XML markup.
        /// </summary>
        XElement ZReportMarkup { get; set; }

        bool IsToShutdown { get; set; }

        bool CanGoBackOnEncashment { get; set; }

        ICashDrawerHolder CashDrawerHolder { get; set; }

        string WaiterNames { get; set; }

        bool PrintCashRegisterTape { get; set; }
}
}
