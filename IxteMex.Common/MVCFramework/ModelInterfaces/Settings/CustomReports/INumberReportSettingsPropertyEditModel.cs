using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель редактирования параметра конструктора отчетов, позволяющего задать число.
    /// </summary>
    public interface INumberReportSettingsPropertyEditModel : IDisposable
    {
        /// <summary>
        /// Параметр.
        /// </summary>
        INumberReportSettingsPropertyModel Property { get; }

        /// <summary>
        /// Модель ввода желаемого значения.
        /// </summary>
        IBaseDecimalValueInputModel ValueInput { get; }
    }
}
