using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для логического параметра конструктора отчетов.
    /// </summary>
    public interface IBooleanReportSettingsPropertyModel : IReportSettingsPropertyModel, IDisposable
    {
        /// <summary>
        /// Значение параметра.
        /// </summary>
        bool Value { get; set; }
    }
}
