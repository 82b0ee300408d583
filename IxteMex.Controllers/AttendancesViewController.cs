/*
 * Routes the attendance view's UI events to an operations controller created for the same
 * attendances model. Most handlers pass straight through to it. Day navigation and the date picker
 * first build a new time interval through ModelFactory, then ask for a server update with it.
 * Opening an employee's attendances for editing is gated by a permission check. InitLoadData lets
 * the caller start the first load for a chosen interval.
 */
using Brarovo.Data;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed class AttendancesViewController : Controller, IAttendancesViewController
	{
        private readonly IEmployeesAttendancesModel employeesAttendances;
        private readonly IAttendancesViewOperationsController operationsController;

	    public AttendancesViewController(IEmployeesAttendancesModel employeesAttendances)
		{
			this.employeesAttendances = employeesAttendances;
            // The operations controller gets the same model instance whose TimeInterval the
            // day-navigation handlers read.
            operationsController = Controllers.GetAttendancesViewOperations(employeesAttendances);

		    // Handlers are attached in the constructor, so the controller responds to these events
		    // as soon as it exists.
		    Events.ShowAllEmployeePositions += Events_ShowAllEmployeePositions;
            Events.EmployeePositionClick += Events_EmployeePositionClick;
            Events.ChangeAccountingDateForAttendances += Events_ChangeAccountingDateForAttendances;
            Events.ShowAttendancesForPreviousDay += Events_ShowAttendancesForPreviousDay;
            Events.ShowAttendancesForNextDay += Events_ShowAttendancesForNextDay;
            Events.UpdateAttendancesFromServer += Events_UpdateAttendancesFromServer;
            Events.EmployeeAttendancesClick += Events_EmployeeAttendancesClick;
            Events.EditAttendances += Events_EditAttendances;
        }

        private void Events_ChangeAccountingDateForAttendances(object sender, ModelEventArgs<IEmployeesAttendancesModel> e)
        {
            // The popup starts at the model's current day. A null result means no date was picked,
            // so nothing is reloaded.
            var selectedDate = ViewManager.ShowDatePopup(e.Model.TimeInterval.Day);
            if (selectedDate.HasValue)
            {
                operationsController.UpdateAttendancesFromServer(ModelFactory.GetAttendancesTimeIntervalFor(selectedDate.Value));
            }
        }

		void Events_ShowAllEmployeePositions(object sender, System.Windows.RoutedEventArgs e)
		{
			operationsController.AllEmployeePositionsButtonClick();
		}

        private void Events_EmployeePositionClick(object sender, ModelEventArgs<IEmployeePositionModel> e)
        {
            operationsController.EmployeePositionClick(e.Model);
        }

        private void Events_ShowAttendancesForNextDay(object sender, System.Windows.RoutedEventArgs args)
        {
            // The next interval is derived from whatever interval the model holds when the click
            // happens, so repeated clicks step forward one at a time.
            operationsController.UpdateAttendancesFromServer(ModelFactory.GetNextAttendancesTimeInterval(employeesAttendances.TimeInterval));
        }

        private void Events_ShowAttendancesForPreviousDay(object sender, System.Windows.RoutedEventArgs args)
        {
            operationsController.UpdateAttendancesFromServer(ModelFactory.GetPreviousAttendancesTimeInterval(employeesAttendances.TimeInterval));
        }

	    private void Events_UpdateAttendancesFromServer(object sender, System.Windows.RoutedEventArgs args)
	    {
	        // Unlike the date-changing handlers, this overload passes no interval.
	        operationsController.UpdateAttendancesFromServer();
	    }

        private void Events_EmployeeAttendancesClick(object sender, ModelEventArgs<IEmployeeModel> e)
        {
            // A null result from the permission check stops the handler before navigation.
            if (MessageBox.ShowCheckPermission(Permission.CAN_EDIT_TIMETABLE) == null)
                return;
            
            ViewManager.NavigateToAttendancesEdit(e.Model);
        }

        private void Events_EditAttendances(object sender, System.Windows.RoutedEventArgs args)
        {
            operationsController.ShowAddEditAttendancesInstructions();
        }

	    public void InitLoadData(IAttendancesTimeIntervalModel timeInterval)
	    {
	        // Loads the interval given by the caller rather than one derived from the model.
	        operationsController.UpdateAttendancesFromServer(timeInterval);
	    }
	}
}
