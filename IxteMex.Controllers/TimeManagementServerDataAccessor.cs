/*
 * Loads attendance and schedule data for a time interval from the employees service, and sends
 * created, deleted and modified attendances back to it. Results come back through callbacks. The
 * success callback is required. Exceptions raised inside the try blocks go to the fail callback
 * when one is given. The showProgress flag decides whether loading runs under the view manager's
 * progress bar, while sending always does. Each service call runs synchronously with a new
 * deserialization context from GetEntitiesCache.
 */
namespace IxteMex.Controllers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using Common;
	using Common.Ui.MvcFramework;
	using Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
	using Core;
	using Brarovo.Data;
	using Brarovo.Data.V3;
	using Brarovo.Framework.Common;
	using Localization.Resources;

	using SrvServices = Brarovo.CashServer.Services.Data;

	public sealed partial class TimeManagementServerDataAccessor
	{
		private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<TimeManagementServerDataAccessor>();

		private readonly bool showProgress;

		public TimeManagementServerDataAccessor(bool showProgress)
		{
			this.showProgress = showProgress;
		}

		/// <summary>
		/// By default loading shows the progress bar.
		/// </summary>
		public TimeManagementServerDataAccessor()
			: this(true)
		{
		}

		public void GetAllTimeManagementData(
			IAttendancesTimeIntervalModel timeInterval,
			GetTimeManagementDataCallback successCallback,
			ErrorCallback failCallback)
		{
			// Guid.Empty selects every employee's data instead of a single user's.
			GetTimeManagementData(timeInterval, Guid.Empty, successCallback, failCallback);
		}

		public void GetUserTimeManagementData(
			IAttendancesTimeIntervalModel timeInterval,
			Guid userId,
			GetTimeManagementDataCallback successCallback,
			ErrorCallback failCallback)
		{
			GetTimeManagementData(timeInterval, userId, successCallback, failCallback);
		}

		private void GetTimeManagementData(
			IAttendancesTimeIntervalModel timeInterval,
			Guid userId,
			GetTimeManagementDataCallback successCallback,
			ErrorCallback failCallback)
		{
			// Checked before any work, so a null success callback throws to the caller rather than
			// reaching failCallback.
			if (successCallback == null) throw new ArgumentNullException("successCallback");
			if (showProgress)
			{
				try
				{
					// The progress bar wraps only the fetch; the success callback runs after it
					// returns but still inside the try, so an exception thrown by the callback is
					// also logged and passed to failCallback.
					var tuple = Controller.ViewManager.ExecuteWithProgressBar(
						() => GetTimeManagementData(timeInterval, userId),
						AttendanceLocalResources.RetrievingServerData);

					successCallback(tuple.First, tuple.Second);
				}
				catch (Exception exception)
				{
					Log.Error("GetTimeManagementData fail", exception);

					// failCallback is optional; without it the exception is only logged.
					if (failCallback != null)
						failCallback(exception);
				}
			}
			else
			{
				try
				{
					var tuple = GetTimeManagementData(timeInterval, userId);
					successCallback(tuple.First, tuple.Second);
				}
				catch (Exception exception)
				{
					Log.Error("GetTimeManagementData fail", exception);

					if (failCallback != null)
						failCallback(exception);
				}
			}
		}

		/// <summary>
		/// Loads the attendances that intersect the interval and the schedule items in it: every
		/// employee's when userId is empty, otherwise the one employee's.
		/// </summary>
		private static Pair<IList<EmployeeAttendanceEntry>, IList<EmployeeScheduleItem>> GetTimeManagementData(
			IAttendancesTimeIntervalModel timeInterval,
			Guid userId)
		{
			var employeesService = ServiceClientFactory.EmployeesService;
			ICollection<EmployeeAttendanceEntry> attendances;
			ICollection<EmployeeScheduleItem> schedule;
			// An empty id selects the service calls that cover all employees.
			if (userId == Guid.Empty)
			{
				attendances = employeesService.GetAllAttendanceEntriesByIntersection(timeInterval.Begin, timeInterval.End).CallSync(GetEntitiesCache());
				schedule = employeesService.GetAllScheduleItems(timeInterval.Begin, timeInterval.End).CallSync(GetEntitiesCache());
			}
			else
			{
				// Looks up the server user by id and converts it to the employee value that the
				// per-employee calls filter on.
				var employee = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.Get<SrvServices.IUser>(userId).ConvertTo();
				attendances = employeesService.GetEmployeeAttendanceEntriesByIntersection(timeInterval.Begin, timeInterval.End, employee).CallSync(GetEntitiesCache());
				schedule = employeesService.GetAllScheduleItemsByEmployee(timeInterval.Begin, timeInterval.End, employee).CallSync(GetEntitiesCache());
			}

			// Both collections are copied into lists to fill the pair handed to the success
			// callback.
			return new Pair<IList<EmployeeAttendanceEntry>, IList<EmployeeScheduleItem>>(attendances.ToList(), schedule.ToList());
		}

		public void SendAttendances(
			IEnumerable<IAttendanceModel> createAttendances,
			IEnumerable<IAttendanceModel> deleteAttendances,
			IEnumerable<IAttendanceModel> modifyAttendances,
			Action recaclulation,
			Action successCallback,
			ErrorCallback failCallback)
		{
			if (successCallback == null) throw new ArgumentNullException("successCallback");

			var convertedUsersCache = new Cache<SrvServices.IUser, User>(user => user.ConvertTo());
			var convertedRolesCache = new Cache<SrvServices.IRole, Role>(role => role.ConvertTo());
			var employeesService = ServiceClientFactory.EmployeesService;
			// Every new entry gets this server configuration department for both of its department
			// arguments.
			var serverDepartment = Brarovo.CashServer.Services.ServiceFactory.Instance.Config.RestarauntDepartment.ConvertTo();

			// ToList runs all conversions here, before the try block, so an exception thrown while
			// converting reaches the caller rather than failCallback.
			var attendanceCreaters = createAttendances
				.Select(att => new EmployeeAttendanceEntry(att.Id, att.Confirmed.Begin, att.Confirmed.End, convertedUsersCache[att.Employee.User], serverDepartment, serverDepartment)
				{
					Role = att.Role == null ? null : convertedRolesCache[att.Role],
					Comment = att.Comment
				}).ToList();

			var attendanceDeleters = deleteAttendances
				.Select(att => att.Id)
				.ToList();

			var attendanceUpdaters = modifyAttendances
				.Select(att => new
				{
					att.Id,
					att.Confirmed.Begin,
					att.Confirmed.End,
					att.Comment,
					att.AttendanceTypeId,
					Role = att.Role == null ? null : convertedRolesCache[att.Role],
					att.Department
				})
				.ToList();

			// Capacity equals the total number of creates, deletes and updates, one action per
			// service call.
			var sendAttendanceCalls = new List<Action>(attendanceCreaters.Count + attendanceDeleters.Count + attendanceUpdaters.Count);
			sendAttendanceCalls.AddRange(attendanceCreaters.Select(att => (Action)(() => employeesService.AddAttendanceEntry(att).CallSync(GetEntitiesCache()))));
			sendAttendanceCalls.AddRange(attendanceDeleters.Select(attId => (Action)(() => employeesService.DeleteAttendanceEntry(attId).CallSync(GetEntitiesCache()))));
			// Unlike creates and deletes, UpdateAttendanceEntry is called while this list is
			// built, and only its CallSync is deferred into the action.
			sendAttendanceCalls.AddRange(attendanceUpdaters.Select(att => employeesService.UpdateAttendanceEntry(att.Id, att.Begin, att.End, att.Comment, att.AttendanceTypeId, att.Department, att.Role, false)).Select(call => (Action)(() => call.CallSync(GetEntitiesCache()))));

			try
			{
				Controller.ViewManager.ExecuteWithProgressBar(() =>
				{
					// Parallel.Invoke gives no order among creates, deletes and updates. A failure
					// surfaces as an AggregateException after all actions end, and recaclulation
					// then does not run.
					Parallel.Invoke(sendAttendanceCalls.ToArray());
					if (recaclulation != null) recaclulation();
				}, AttendanceLocalResources.SendingServerData);

				// Runs only after the progress-bar work has finished without an exception.
				successCallback();
			}
			catch (Exception exception)
			{
				if (failCallback != null)
					failCallback(exception);
			}
		}

		private static Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext GetEntitiesCache()
		{
			// Each call gets a new context, so no state is shared between concurrent service
			// calls.
			return new Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.DeserializationContext();
		}
	}
}
