/*
 * Abstract base for employee records that span a period of time, used here by attendance entries
 * and schedule items. It stores an optional start and end, the employee, a role, a creation time
 * and modification info, plus two department links marked as required. Everything is exposed
 * through get/set properties. Only the Department and SalaryDepartment setters enforce anything,
 * rejecting null with ArgumentNullException, while the constructors store their arguments
 * directly.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EmployeeIntervalEntry"), PublicAPI]
    public abstract class EmployeeIntervalEntry : CachedEntity
    {
        /// <summary>
        /// Nullable, and nothing in this class compares it with dateTo, so an end earlier than the
        /// start is not rejected here.
        /// </summary>
        private DateTime? dateFrom;

        private DateTime? dateTo;

        private User employee;

        /// <summary>
        /// No constructor sets the role; it stays null until the Role setter is used.
        /// </summary>
        private Role role;

        /// <summary>
        /// Like role and modifiedInfo, never set by a constructor.
        /// </summary>
        private DateTime? created;

        private OperationInfo modifiedInfo;

        /// <summary>
        /// The setter below rejects null, but the constructors assign whatever they are given
        /// without that check.
        /// </summary>
        [NotNullField]
        private DepartmentEntity department;

        [NotNullField]
        private DepartmentEntity salaryDepartment;

        protected EmployeeIntervalEntry()
        {
        }

        /// <summary>
        /// Copies all five values straight into the fields after base(id) has run.
        /// </summary>
        protected EmployeeIntervalEntry(Guid id, DateTime? dateFrom, DateTime? dateTo, User employee,
            DepartmentEntity department, DepartmentEntity salaryDepartment) : base(id)
        {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
            this.employee = employee;
            this.department = department;
            this.salaryDepartment = salaryDepartment;
        }

        /// <summary>
        /// Leaves dateFrom, dateTo and employee null.
        /// </summary>
        protected EmployeeIntervalEntry(Guid id, DepartmentEntity department, DepartmentEntity salaryDepartment) :
            base(id)
        {
            this.department = department;
            this.salaryDepartment = salaryDepartment;
        }

        public DateTime? DateFrom
        {
            get => this.dateFrom;
            set => this.dateFrom = value;
        }

        public DateTime? DateTo
        {
            get => this.dateTo;
            set => this.dateTo = value;
        }

        public User Employee
        {
            get => this.employee;
            set => this.employee = value;
        }

        public Role Role
        {
            get => this.role;
            set => this.role = value;
        }

        public DateTime? Created
        {
            get => this.created;
            set => this.created = value;
        }

        public OperationInfo ModifiedInfo
        {
            get => this.modifiedInfo;
            set => this.modifiedInfo = value;
        }

        public DepartmentEntity Department
        {
            get => this.department;
            // Throw expression: assigning null raises ArgumentNullException before the field is
            // written, so the previous department stays in place.
            set => this.department = value ?? throw new ArgumentNullException(
                                         nameof(value),
                                         "Unable to assign null to property marked as NotNull");
        }

        public DepartmentEntity SalaryDepartment
        {
            get => this.salaryDepartment;
            set => this.salaryDepartment = value ?? throw new ArgumentNullException(
                                               nameof(value),
                                               "Unable to assign null to property marked as NotNull");
        }
    }
}
