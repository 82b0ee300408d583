using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для параметра в пользовательском конструкторе отчетов.
    /// </summary>
    public interface IReportSettingsPropertyModel : IDisposable
    {
        /// <summary>
        /// Заголовок.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Применяет сделанные в окне настроек изменения.
        /// </summary>
        void ApplyChanges();
    }
}
