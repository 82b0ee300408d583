using System;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для параметра конструктора отчетов, позволяющего задать число.
    /// </summary>
    public interface INumberReportSettingsPropertyModel : IReportSettingsPropertyModel, IDisposable
    {
        /// <summary>
        /// Выбранное значение.
        /// </summary>
        decimal Value { get; set; }

        /// <summary>
        /// Выбранное значение в виде строки.
        /// </summary>
        string StringValue { get; }

        /// <summary>
        /// Тип конструктора отчетов для этого параметра.
        /// </summary>
        NumberReportParameterKind ParameterKind { get; }

        /// <summary>
        /// Создает модель ввода значения, инициализированную для данного параметра.
        /// </summary>
        /// <returns>Модель ввода значения.</returns>
        IBaseDecimalValueInputModel CreateValueInputModel();
    }
}
