/*
 * Stores the salary configuration as a root entity: working hours per month, whether steady salary
 * is evaluated from hours and rate, a closing date for the salary period, how attendance is
 * created for schedules, a delay for closing attendance automatically, and two strictness flags.
 * The constructors differ only in whether the creation schedule type is set, and every other value
 * starts at its field default. The properties accept any value without range checks.
 */
using System;
using Brarovo.Common.Annotations;
using Brarovo.Common.Enums;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("SalarySettings")]
    public class SalarySettings : PersistedEntity {
        /// <summary>
        /// The field initializers of 170 and 3 run in every constructor, including the protected
        /// one, so a new object always starts with these values. Zero or negative values can still
        /// be assigned later through the properties.
        /// </summary>
        [HasDefaultValue]
        private int workingHoursPerMonth = 170;

        [HasDefaultValue]
        private bool evaluateSteadySalaryByHoursAndRate;

        private DateTime? salaryPeriodClosingDate;

        private CreateAttendanceForScheduleOperationType creationScheduleType;

        [HasDefaultValue]
        private int daysAutomaticCloseAttendance = 3;

        [HasDefaultValue]
        private bool strictDepartmentCheck;

        [HasDefaultValue]
        private bool strictScheduleCheck;
        
        protected SalarySettings() {}

        public SalarySettings(Guid id, CreateAttendanceForScheduleOperationType creationScheduleType) : base(id) {
            this.creationScheduleType = creationScheduleType;
        }

        public SalarySettings(Guid id) : base(id) {}

        
        public int WorkingHoursPerMonth {
            get { return workingHoursPerMonth; }
            set { workingHoursPerMonth = value; }
        }
        
        public bool EvaluateSteadySalaryByHoursAndRate {
            get { return evaluateSteadySalaryByHoursAndRate; }
            set { evaluateSteadySalaryByHoursAndRate = value; }
        }
        
        public DateTime? SalaryPeriodClosingDate {
            get { return salaryPeriodClosingDate; }
            set { salaryPeriodClosingDate = value; }
        }
        
        public CreateAttendanceForScheduleOperationType CreationScheduleType {
            get { return creationScheduleType; }
            set { creationScheduleType = value; }
        }
        
        public int DaysAutomaticCloseAttendance {
            get { return daysAutomaticCloseAttendance; }
            set { daysAutomaticCloseAttendance = value; }
        }
        
        public bool StrictDepartmentCheck {
            get { return strictDepartmentCheck; }
            set { strictDepartmentCheck = value; }
        }
        
        public bool StrictScheduleCheck {
            get { return strictScheduleCheck; }
            set { strictScheduleCheck = value; }
        }
    }
}
