/*
 * Carries ten nullable decimal totals for an employee's transactions as one data object. It is
 * filled either all at once through the ten-argument constructor or field by field through the
 * setters. It has no base class and no logic: nothing here computes a sum, and TotalSum is stored
 * as given rather than derived from the other nine. A null is kept as null, so this class alone
 * does not say whether null stands for zero or for an unknown value.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EmployeeTransactionsAggregatedInfo"), PublicAPI]
    public class EmployeeTransactionsAggregatedInfo
    {
        private decimal? schedulePayments;

        private decimal? incentiveSum;

        private decimal? dishReceiptsSum;

        private decimal? orderReceiptsSum;

        private decimal? bonusesSum;

        private decimal? addictionsSum;

        private decimal? penaltySum;

        private decimal? deductionSum;

        private decimal? cashSum;

        private decimal? totalSum;

        /// <summary>
        /// Public parameterless constructor that leaves all ten totals null.
        /// </summary>
        public EmployeeTransactionsAggregatedInfo()
        {
        }

        /// <summary>
        /// Arguments are assigned in declaration order. All ten share the type decimal?, so
        /// swapping two arguments still compiles and silently stores the values in the wrong
        /// fields.
        /// </summary>
        public EmployeeTransactionsAggregatedInfo(decimal? schedulePayments, decimal? incentiveSum,
            decimal? dishReceiptsSum, decimal? orderReceiptsSum, decimal? bonusesSum, decimal? addictionsSum,
            decimal? penaltySum, decimal? deductionSum, decimal? cashSum, decimal? totalSum)
        {
            this.schedulePayments = schedulePayments;
            this.incentiveSum = incentiveSum;
            this.dishReceiptsSum = dishReceiptsSum;
            this.orderReceiptsSum = orderReceiptsSum;
            this.bonusesSum = bonusesSum;
            this.addictionsSum = addictionsSum;
            this.penaltySum = penaltySum;
            this.deductionSum = deductionSum;
            this.cashSum = cashSum;
            this.totalSum = totalSum;
        }

        public decimal? SchedulePayments
        {
            get => this.schedulePayments;
            set => this.schedulePayments = value;
        }

        public decimal? IncentiveSum
        {
            get => this.incentiveSum;
            set => this.incentiveSum = value;
        }

        public decimal? DishReceiptsSum
        {
            get => this.dishReceiptsSum;
            set => this.dishReceiptsSum = value;
        }

        public decimal? OrderReceiptsSum
        {
            get => this.orderReceiptsSum;
            set => this.orderReceiptsSum = value;
        }

        public decimal? BonusesSum
        {
            get => this.bonusesSum;
            set => this.bonusesSum = value;
        }

        public decimal? AddictionsSum
        {
            get => this.addictionsSum;
            set => this.addictionsSum = value;
        }

        public decimal? PenaltySum
        {
            get => this.penaltySum;
            set => this.penaltySum = value;
        }

        public decimal? DeductionSum
        {
            get => this.deductionSum;
            set => this.deductionSum = value;
        }

        public decimal? CashSum
        {
            get => this.cashSum;
            set => this.cashSum = value;
        }

        /// <summary>
        /// Not recomputed when the other properties change; for example, setting PenaltySum to 5
        /// leaves TotalSum as it was.
        /// </summary>
        public decimal? TotalSum
        {
            get => this.totalSum;
            set => this.totalSum = value;
        }
    }
}
