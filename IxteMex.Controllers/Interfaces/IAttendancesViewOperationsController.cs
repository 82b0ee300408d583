/*
 * Declares the attendance operations: refreshing from the server with or without a time interval,
 * selecting all or one employee position, closing one or all personal sessions, checking for open
 * attendances and whether saving is allowed, and updating attendances from an operational day
 * wizard model.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Controllers.Interfaces
{
    public interface IAttendancesViewOperationsController
    {
        void UpdateAttendancesFromServer();
        void UpdateAttendancesFromServer(IAttendancesTimeIntervalModel timeInterval);
        void ShowAddEditAttendancesInstructions();
        void AllEmployeePositionsButtonClick();
        void EmployeePositionClick(IEmployeePositionModel employeePosition);
        void ClosePersonalSession(IEmployeeModel employee);
        void CloseAllOpenPersonalSessions();
        bool CheckOpenAttendances();
        bool CanSaveAttendances();
        void UpdateAttendances(IOperationalDayWizardModel operationalDayWizardModel);
        void LoadData(IAttendancesTimeIntervalModel timeInterval);
    }
}
