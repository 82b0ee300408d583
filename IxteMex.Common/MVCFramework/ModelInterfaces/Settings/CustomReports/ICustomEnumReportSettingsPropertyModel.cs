using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для конструктора отчетов, позволяющего выбрать несколько значений из выпадающего списка элементов перечисления.
    /// </summary>
    public interface ICustomEnumReportSettingsPropertyModel : IReportSettingsPropertyModel, IDisposable
    {
        /// <summary>
        /// Список значений.
        /// </summary>
        IEnumerable<ICustomEnumReportSettingsPropertyValueModel> Values { get; }
    }
}
