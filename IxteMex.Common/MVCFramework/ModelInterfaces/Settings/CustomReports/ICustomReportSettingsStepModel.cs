using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель одного шага пользовательского конструктора отчетов.
    /// </summary>
    public interface ICustomReportSettingsStepModel : IDisposable
    {
        /// <summary>
        /// Заголовок.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Подсказка.
        /// </summary>
        string Prompt { get; }

        /// <summary>
        /// Список параметров.
        /// </summary>
        IEnumerable<IReportSettingsPropertyModel> Properties { get; }
    }
}
