using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для строкового параметра конструктора отчетов.
    /// </summary>
    public interface IStringReportSettingsPropertyModel : IReportSettingsPropertyModel, IDisposable
    {
        /// <summary>
        /// Значение параметра.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Максимальная длина строки.
        /// </summary>
        int MaxLength { get; }
    }
}
