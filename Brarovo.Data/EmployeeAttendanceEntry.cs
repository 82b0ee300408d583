/*
 * Holds one attendance record for an employee. It inherits the time span, the employee and the two
 * department links from EmployeeIntervalEntry, and adds attendance details kept in plain fields
 * behind pass-through properties. Both parameterised constructors only forward to the matching
 * base constructor, so each field declared here keeps its default until a setter assigns it. No
 * setter in this class checks or converts its value.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EmployeeAttendanceEntry"), PublicAPI]
    public class EmployeeAttendanceEntry : EmployeeIntervalEntry
    {
        private Guid? closeEventId;

        /// <summary>
        /// Starts as an empty string rather than null, but the Comment setter stores null without a
        /// check, so a reader cannot count on a non-null value.
        /// </summary>
        [HasDefaultValue]
        private string comment = "";

        /// <summary>
        /// Kept apart from the inherited DateFrom and DateTo; nothing here ties the two pairs
        /// together or checks that the start comes before the end.
        /// </summary>
        private DateTime? personalSessionStart;

        private DateTime? personalSessionEnd;

        private AttendanceType attendanceType;

        /// <summary>
        /// Starts false and changes only through its setter; nothing in this class derives it from
        /// the other fields.
        /// </summary>
        [HasDefaultValue]
        private bool confirmedManually;

        [HasDefaultValue]
        private bool autoClosed;

        /// <summary>
        /// Leaves the base interval, employee and both departments unset, including the two the
        /// base marks NotNullField, so the entry is complete only once those are filled in
        /// afterwards.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public EmployeeAttendanceEntry()
        {
        }

        /// <summary>
        /// Passes every argument unchanged to the base, which stores the departments without the
        /// null check that the Department and SalaryDepartment setters apply.
        /// </summary>
        public EmployeeAttendanceEntry(Guid id, DateTime? dateFrom, DateTime? dateTo, User employee,
            DepartmentEntity department, DepartmentEntity salaryDepartment) :
            base(id, dateFrom, dateTo, employee, department, salaryDepartment)
        {
        }

        /// <summary>
        /// Leaves DateFrom, DateTo and Employee null.
        /// </summary>
        public EmployeeAttendanceEntry(Guid id, DepartmentEntity department,
            DepartmentEntity salaryDepartment) : base(id, department, salaryDepartment)
        {
        }

        public Guid? CloseEventId
        {
            get => this.closeEventId;
            set => this.closeEventId = value;
        }

        public string Comment
        {
            get => this.comment;
            set => this.comment = value;
        }

        public DateTime? PersonalSessionStart
        {
            get => this.personalSessionStart;
            set => this.personalSessionStart = value;
        }

        public DateTime? PersonalSessionEnd
        {
            get => this.personalSessionEnd;
            set => this.personalSessionEnd = value;
        }

        public AttendanceType AttendanceType
        {
            get => this.attendanceType;
            set => this.attendanceType = value;
        }

        public bool ConfirmedManually
        {
            get => this.confirmedManually;
            set => this.confirmedManually = value;
        }

        public bool AutoClosed
        {
            get => this.autoClosed;
            set => this.autoClosed = value;
        }
    }
}
