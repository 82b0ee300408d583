/*
 * Bundles an employee and a salary department with a list of specification items to save. The list
 * is created empty together with the object and handed out as the same mutable instance, so
 * callers add to it instead of replacing it.
 */
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PaymentStrategyItemsToSave"), PublicAPI]
    public class PaymentStrategyItemsToSave
    {
        private User employee;

        private DepartmentEntity salaryDepartment;

        /// <summary>
        /// readonly, and SpecificationItems has no setter, so no code here reassigns this list; its
        /// contents can still change.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<PaymentStrategySpecificationItem> specificationItems =
            new List<PaymentStrategySpecificationItem>();

        public PaymentStrategyItemsToSave()
        {
        }

        public PaymentStrategyItemsToSave(User employee)
        {
            this.employee = employee;
        }


        public User Employee
        {
            get => this.employee;
            set => this.employee = value;
        }

        public DepartmentEntity SalaryDepartment
        {
            get => this.salaryDepartment;
            set => this.salaryDepartment = value;
        }

        public List<PaymentStrategySpecificationItem> SpecificationItems => this.specificationItems;
    }
}
