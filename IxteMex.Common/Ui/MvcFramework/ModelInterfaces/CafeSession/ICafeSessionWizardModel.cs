/*
 * Lists the steps of the cafe session wizard. It also defines the state its wizards share: the
 * current step and step number, whether finishing is allowed, the session settings and an attached
 * operational day wizard.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
    public enum CafeSessionWizardStep
    {
        WaiterDebt,
        UnclosedOrders,
        PreliminaryOrders,
        Recalculate,
        RecalculateCashDrawer,
        PayOutCashDrawer,
        Reports, 
        CloseSession,
        CloseSessionWithoutPayOut,
        PersonalSessions,
        CloseEmployeeAttendances,
        CheckEmployeeAttendances,
        SetTimeEmployeeAttendances,
        EmployeeAttendancesReport,
        Shutdown,
        PrintXReport,
        CheckXReport,
        PayIn
    }

    public interface ICafeSessionWizardModel
    {
        IOperationalDayWizardModel OperationalDayWizardModel { get; set; }

        ICafeSessionSettings CafeSessionSettings { get; }

        /// <summary>
        /// Can be set separately from CurrentStep, so the two can disagree unless an implementation
        /// updates both.
        /// </summary>
        int StepNumber { get; set; }

        CafeSessionWizardStep CurrentStep { get; set; }

        bool CanGoFinish { get; set; }
    }
}
