/*
 * Back-office journal record about employees: role, employee and schedule type names, plus a
 * nullable attendance entry interval.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IEmployeesGroup : IBackOfficeGroup
    {
        string RoleName { get; }
        string EmployeeName { get; }
        string ScheduleTypeName { get; }
        DateTime? AttendanceEntryFrom { get; }
        DateTime? AttendanceEntryTo { get; }
    }
}
