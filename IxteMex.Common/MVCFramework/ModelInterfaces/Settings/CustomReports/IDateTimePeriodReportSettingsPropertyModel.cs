using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для параметра настроек отчета, позволяющего задать интервал дат.
    /// </summary>
    public interface IDateTimePeriodReportSettingsPropertyModel : IReportSettingsPropertyModel, IDisposable
    {
        /// <summary>
        /// Начало интервала.
        /// </summary>
        DateTime Begin { get; set; }

        /// <summary>
        /// Конец интервала.
        /// </summary>
        DateTime End { get; set; }
    }
}
