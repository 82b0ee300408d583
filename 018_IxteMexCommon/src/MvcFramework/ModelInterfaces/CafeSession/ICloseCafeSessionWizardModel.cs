/*
 * State of the close-session wizard on top of the shared wizard model: personal sessions to close,
 * waiter debt flags and text, back and cancel permissions per step, the Z report markup, and
 * shutdown and tape printing choices. It is disposable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface ICloseCafeSessionWizardModel : ICafeSessionWizardModel, IDisposable
    {
        IEnumerable<IPersonalSessionCloseInfoModel> PersonalSessions { get; } 

        bool HasWaiterDebts { get; }

        bool HasWaiterDebtsForCurrentCashRegister { get; }

        /// <summary>
        /// Recount and pay-out each get their own numpad model, so the two sums are entered
        /// independently.
        /// </summary>
        IMoneyValueInputModel RecalculateNumpadState { get; }

        IMoneyValueInputModel PayOutNumpadState { get; }

        String WaitersDebtsString { get; set; }

        Boolean CanCloseCafeSession { get; set; }

        Boolean CanGoBackOnReports { get; set; }

        Boolean CanCancelOnReports { get; set; }

        Boolean CanCancelOnEncashment { get; set; }

        XElement ZReportMarkup { get; set; }

        Boolean IsToShutdown { get; set; }

        Boolean CanGoBackOnEncashment { get; set; }

        ICashDrawerHolder CashDrawerHolder { get; set; }

        String WaiterNames { get; set; }

        Boolean PrintCashRegisterTape { get; set; }
        
    }
}
