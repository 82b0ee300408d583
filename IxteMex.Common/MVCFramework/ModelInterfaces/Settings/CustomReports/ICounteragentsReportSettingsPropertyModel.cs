using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для параметра конструктора отчетов, позволяющего задать контрагента.
    /// </summary>
    public interface ICounteragentsReportSettingsPropertyModel : IReportSettingsPropertyModel, IDisposable
    {
        /// <summary>
        /// Вид контрагента.
        /// </summary>
        CounteragentsReportParameterKind CounteragentType { get; }

        /// <summary>
        /// Выбранный контрагент.
        /// </summary>
        IUser SelectedCounteragent { get; set; }

        /// <summary>
        /// Признак выбора всех контрагентов.
        /// </summary>
        bool IsAllCounteragentsSelected { get; set; }
    }
}
