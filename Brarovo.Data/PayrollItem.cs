/*
 * Holds one employee's line of a payroll: four nullable money amounts, each stored exactly as set,
 * with no totals computed.
 */
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PayrollItem")]
    public class PayrollItem {
        /// <summary>
        /// Unlike the department fields on the payroll documents, this one carries no NotNull mark,
        /// and its setter accepts null.
        /// </summary>
        private User employee;

        [HasDefaultValue]
        private decimal? initialBalance;

        [HasDefaultValue]
        private decimal? earnings;

        [HasDefaultValue]
        private decimal? retained;

        [HasDefaultValue]
        private decimal? payed;

        /// <summary>
        /// Protected and empty, so every amount starts as null and the employee is unset.
        /// </summary>
        protected PayrollItem() {
        }

        public PayrollItem(User employee) {
            this.employee = employee;
        }

        public User Employee {
            get { return employee; }
            set { employee = value; }
        }

        public decimal? InitialBalance {
            get { return initialBalance; }
            set { initialBalance = value; }
        }

        public decimal? Earnings {
            get { return earnings; }
            set { earnings = value; }
        }

        public decimal? Retained {
            get { return retained; }
            set { retained = value; }
        }

        public decimal? Payed {
            get { return payed; }
            set { payed = value; }
        }
    }
}
