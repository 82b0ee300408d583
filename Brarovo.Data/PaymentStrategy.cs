/*
 * One dated entry of an employee's pay setup, keyed and dated through AbstractKeyedTimeTableItem.
 * It stores an hourly rate, a fixed salary, a schedule type, a salary department and a
 * PaymentStrategySpecification marked as required, whose items carry per-role rates. The full
 * constructor sets the dates, employee, hourly rate and specification. steadySalary, scheduleType
 * and salaryDepartment are set only through their setters.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PaymentStrategy"), PublicAPI]
    public class PaymentStrategy : AbstractKeyedTimeTableItem
    {
        private User employee;

        private decimal? paymentPerHour;

        /// <summary>
        /// Non-nullable and starting at 0, unlike paymentPerHour here and the nullable steady
        /// salary on PaymentStrategySpecificationItem, so a zero here does not show whether a value
        /// was ever set.
        /// </summary>
        [HasDefaultValue]
        private decimal steadySalary;

        private RoleScheduleType scheduleType;

        /// <summary>
        /// Not marked NotNullField, unlike the salary department of EmployeeIntervalEntry, and its
        /// setter accepts null.
        /// </summary>
        private DepartmentEntity salaryDepartment;

        [NotNullField]
        private PaymentStrategySpecification specification;

        /// <summary>
        /// Leaves specification null; only the Specification setter enforces the NotNullField
        /// marker.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public PaymentStrategy()
        {
        }

        public PaymentStrategy(Guid id, DateTime? dateFrom, DateTime? dateTo, User employee, decimal? paymentPerHour,
            PaymentStrategySpecification specification) : base(id, dateFrom, dateTo)
        {
            this.employee = employee;
            this.paymentPerHour = paymentPerHour;
            this.specification = specification;
        }

        /// <summary>
        /// Stores the specification without a null check and leaves the dates, employee and rates
        /// unset.
        /// </summary>
        public PaymentStrategy(Guid id, PaymentStrategySpecification specification) : base(id)
        {
            this.specification = specification;
        }

        public User Employee
        {
            get => this.employee;
            set => this.employee = value;
        }

        public decimal? PaymentPerHour
        {
            get => this.paymentPerHour;
            set => this.paymentPerHour = value;
        }

        public decimal SteadySalary
        {
            get => this.steadySalary;
            set => this.steadySalary = value;
        }

        public RoleScheduleType ScheduleType
        {
            get => this.scheduleType;
            set => this.scheduleType = value;
        }

        public DepartmentEntity SalaryDepartment
        {
            get => this.salaryDepartment;
            set => this.salaryDepartment = value;
        }

        public PaymentStrategySpecification Specification
        {
            get => this.specification;
            set => this.specification = value ?? throw new ArgumentNullException(
                                            nameof(value),
                                            "Unable to assign null to property marked as NotNull");
        }
    }
}
