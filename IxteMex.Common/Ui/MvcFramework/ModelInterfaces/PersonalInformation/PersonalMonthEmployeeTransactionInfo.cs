/*
 * One month of grouped salary data, dated by PeriodStart. It holds free-form string details plus
 * sums indexed by DetailSumType and stored as strings; the enum's eight members take the values 0
 * to 7 in declaration order.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation
{
    /// <summary> Сгруппированные по месяцу атрибуты зарплаты </summary>
    public interface IPersonalMonthEmployeeTransactionInfo
    {
        DateTime PeriodStart { get; }
        Dictionary<String, String> Details { get; }
        Dictionary<DetailSumType, String> DetailSums { get; }
    }

    public enum DetailSumType
    {
        IncentiveSum,
        HourlyPaySum,
        PenaltySum,
        BonusSum,
        DeductionsSum,
        AddictionsSum,
        CashSum,
        PersonalTotalSum
    }
}
