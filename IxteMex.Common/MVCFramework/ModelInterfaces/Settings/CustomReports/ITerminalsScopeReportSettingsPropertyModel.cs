using System;
using Brarovo.CashServer.Services.Data.Reports;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Параметр конструктора отчетов, позволяющий задать область формирования отчета.
    /// </summary>
    public interface ITerminalsScopeReportSettingsPropertyModel : IReportSettingsPropertyModel, IDisposable
    {
        /// <summary>
        /// Значение параметра.
        /// </summary>
        TerminalsScopeReportParameterValue Value { get; set; }
    }
}
