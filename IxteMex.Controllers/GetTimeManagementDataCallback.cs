/*
 * Callback that receives attendance entries and schedule items as two separate lists.
 */
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Controllers
{
    public delegate void GetTimeManagementDataCallback(IList<EmployeeAttendanceEntry> attendances, IList<EmployeeScheduleItem> schedule);
}
