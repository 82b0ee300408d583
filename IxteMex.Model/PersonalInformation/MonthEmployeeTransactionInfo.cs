/*
 * Builds the text shown for one employee's month: a label-to-text map of personal sales, average
 * sales per hour and time worked, plus a map of money sums keyed by sum type. Everything is
 * computed once in the constructor, which passes the aggregated totals to present, so both maps
 * are filled by the time the object is handed out. Both getters return the same dictionary
 * instances that present filled. A sum type missing from DetailSums means its value was zero.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Model.PersonalInformation 
{
    public sealed class MonthEmployeeTransactionInfo : IPersonalMonthEmployeeTransactionInfo
    {
        private readonly DateTime periodStart;
        private readonly Dictionary<string, string> details = new Dictionary<string, string>();
        private readonly Dictionary<DetailSumType, string> detailSums = new Dictionary<DetailSumType, string>();

        /// <summary>
        /// totals.TotalSum is read here and passed to present, where it becomes the
        /// PersonalTotalSum entry.
        /// </summary>
        public MonthEmployeeTransactionInfo(EmployeeTransactionsAggregatedInfo totals, TimeSpan workedOff, DateTime start)
        {
            periodStart = start;
            var totalSales = totals.TotalSum.GetValueOrFakeDefault();
            present(totals, workedOff, totalSales);
        }

        private void present(EmployeeTransactionsAggregatedInfo totals, TimeSpan workedOff, decimal totalSales)
        {
            details.Add(UserPersonalPageLocalResources.PersonalSalesSumLabel, totals.DishReceiptsSum.GetValueOrFakeDefault().MoneyToString());

            // Both a positive hour count and a non-zero sum are required, which also keeps the
            // division below away from zero hours. Example: 1200 over 8 hours gives 150; zero
            // hours or a zero sum shows the dash text instead.
            if (workedOff.TotalHours > 0 && totals.DishReceiptsSum.GetValueOrFakeDefault() != 0)
            {
                var averagePerHour = (totals.DishReceiptsSum.GetValueOrFakeDefault() / (decimal)workedOff.TotalHours);
                details.Add(UserPersonalPageLocalResources.AveragePersonalSalesPerHourLabel, averagePerHour.MoneyToString());
            }
            else
            {
                details.Add(UserPersonalPageLocalResources.AveragePersonalSalesPerHourLabel, "———");
            }

            // Math.Truncate(TotalHours) is used rather than Hours so whole days fold into the hour
            // count. Example: 26h30m gives 26 and 30, while Hours would give 2.
            details.Add(UserPersonalPageLocalResources.WorkedOffLabel, workedOff == TimeSpan.Zero
                ? "———"
                : string.Format(UserPersonalPageLocalResources.WorkedOffFormatString, Math.Truncate(workedOff.TotalHours), workedOff.Minutes));

            AddNotZeroSum(DetailSumType.IncentiveSum, totals.IncentiveSum.GetValueOrFakeDefault());
            AddNotZeroSum(DetailSumType.HourlyPaySum, totals.SchedulePayments.GetValueOrFakeDefault());
            AddNotZeroSum(DetailSumType.PenaltySum, totals.PenaltySum.GetValueOrFakeDefault());
            AddNotZeroSum(DetailSumType.BonusSum, totals.BonusesSum.GetValueOrFakeDefault());
            AddNotZeroSum(DetailSumType.DeductionsSum, totals.DeductionSum.GetValueOrFakeDefault());
            AddNotZeroSum(DetailSumType.AddictionsSum, totals.AddictionsSum.GetValueOrFakeDefault());
            AddNotZeroSum(DetailSumType.CashSum, totals.CashSum.GetValueOrFakeDefault());
            AddNotZeroSum(DetailSumType.PersonalTotalSum, totalSales);
        }

        /// <summary>
        /// Zero sums are left out of detailSums. Each sum type is added once per instance, which
        /// matters because Dictionary.Add throws on a repeated key.
        /// </summary>
        private void AddNotZeroSum(DetailSumType description, decimal sumToAdd)
        {
            if (sumToAdd != decimal.Zero)
            {
                detailSums.Add(description, sumToAdd.MoneyToString());
            }
        }

        public Dictionary<string, string> Details
        {
            get
            {
                return details;
            }
        }

        public Dictionary<DetailSumType, string> DetailSums
        {
            get
            {
                return detailSums;
            }
        }

        public DateTime PeriodStart { get { return periodStart; } }
    }
}
