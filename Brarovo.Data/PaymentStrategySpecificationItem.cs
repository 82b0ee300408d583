/*
 * One pay rule inside a PaymentStrategySpecification or a PaymentStrategyItemsToSave list: a role,
 * a schedule type, and an optional hourly rate and fixed salary, all set by the public
 * constructor.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PaymentStrategySpecificationItem"), PublicAPI]
    public class PaymentStrategySpecificationItem
    {
        private Role role;

        private RoleScheduleType scheduleType;

        /// <summary>
        /// Both amounts are nullable and independent. Nothing here requires either one or checks
        /// that it is non-negative, so an item with both null is accepted.
        /// </summary>
        private decimal? paymentPerHour;

        private decimal? steadySalary;

        /// <summary>
        /// Protected, so code outside the hierarchy builds items only by passing all four values.
        /// </summary>
        protected PaymentStrategySpecificationItem()
        {
        }

        public PaymentStrategySpecificationItem(Role role, RoleScheduleType scheduleType, decimal? paymentPerHour,
            decimal? steadySalary)
        {
            this.role = role;
            this.scheduleType = scheduleType;
            this.paymentPerHour = paymentPerHour;
            this.steadySalary = steadySalary;
        }

        public Role Role
        {
            get => this.role;
            set => this.role = value;
        }

        public RoleScheduleType ScheduleType
        {
            get => this.scheduleType;
            set => this.scheduleType = value;
        }

        public decimal? PaymentPerHour
        {
            get => this.paymentPerHour;
            set => this.paymentPerHour = value;
        }

        public decimal? SteadySalary
        {
            get => this.steadySalary;
            set => this.steadySalary = value;
        }
    }
}
