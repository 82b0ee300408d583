/*
 * Steps of the open and close session wizards in one enum. Values start at 0 in declaration order,
 * so inserting a member shifts the numbers of all later ones.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public enum CafeSessionWizardStep : int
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
}
