/*
 * Records a scheduled shift for an employee on top of the interval fields of
 * EmployeeIntervalEntry. It adds the item state, three optional penalty-cancellation records, a
 * penalty override id, a schedule type marked as required and a count of unpaid minutes. The full
 * constructor passes the interval data to the base and stores the rest. The short constructor
 * fills only the id, the departments and the schedule type. Of the fields declared here, only
 * ScheduleType is guarded against null, and only in its setter.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EmployeeScheduleItem"), PublicAPI]
    public class EmployeeScheduleItem : EmployeeIntervalEntry
    {
        private ScheduleItemState state;

        /// <summary>
        /// The three cancel fields are independent of one another and may each be null; the short
        /// constructor leaves all three null.
        /// </summary>
        private OperationInfoCommented missPenaltyCancel;

        private OperationInfoCommented latePenaltyCancel;

        private OperationInfoCommented earlyPenaltyCancel;

        /// <summary>
        /// Never set by a constructor; only the setter assigns it.
        /// </summary>
        private Guid? penaltyOverrideId;

        /// <summary>
        /// Neither constructor checks this for null, so a null argument is stored as it is; the
        /// setter throws instead.
        /// </summary>
        [NotNullField]
        private ScheduleType scheduleType;

        /// <summary>
        /// Plain int starting at 0; the setter accepts any value, including negative ones.
        /// </summary>
        [HasDefaultValue]
        private int nonPaidMinutes;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public EmployeeScheduleItem()
        {
        }

        /// <summary>
        /// State and the three penalty cancels are stored after the base constructor has set the
        /// interval, employee and departments.
        /// </summary>
        public EmployeeScheduleItem(Guid id, DateTime? dateFrom, DateTime? dateTo, User employee,
            DepartmentEntity department, DepartmentEntity salaryDepartment, ScheduleItemState state,
            OperationInfoCommented missPenaltyCancel, OperationInfoCommented latePenaltyCancel,
            OperationInfoCommented earlyPenaltyCancel, ScheduleType scheduleType) :
            base(id, dateFrom, dateTo, employee, department, salaryDepartment)
        {
            this.state = state;
            this.missPenaltyCancel = missPenaltyCancel;
            this.latePenaltyCancel = latePenaltyCancel;
            this.earlyPenaltyCancel = earlyPenaltyCancel;
            this.scheduleType = scheduleType;
        }

        /// <summary>
        /// Leaves State at the default for its type and the interval, employee and penalty cancels
        /// null.
        /// </summary>
        public EmployeeScheduleItem(Guid id, DepartmentEntity department, DepartmentEntity salaryDepartment,
            ScheduleType scheduleType) : base(id, department, salaryDepartment)
        {
            this.scheduleType = scheduleType;
        }

        public ScheduleItemState State
        {
            get => this.state;
            set => this.state = value;
        }

        public OperationInfoCommented MissPenaltyCancel
        {
            get => this.missPenaltyCancel;
            set => this.missPenaltyCancel = value;
        }

        public OperationInfoCommented LatePenaltyCancel
        {
            get => this.latePenaltyCancel;
            set => this.latePenaltyCancel = value;
        }

        public OperationInfoCommented EarlyPenaltyCancel
        {
            get => this.earlyPenaltyCancel;
            set => this.earlyPenaltyCancel = value;
        }

        public Guid? PenaltyOverrideId
        {
            get => this.penaltyOverrideId;
            set => this.penaltyOverrideId = value;
        }

        public ScheduleType ScheduleType
        {
            get => this.scheduleType;
            // A null assignment raises ArgumentNullException and keeps the previous schedule type.
            set => this.scheduleType = value ?? throw new ArgumentNullException(
                                           nameof(value),
                                           "Unable to assign null to property marked as NotNull");
        }

        public int NonPaidMinutes
        {
            get => this.nonPaidMinutes;
            set => this.nonPaidMinutes = value;
        }
    }
}
