using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Пользовательский конструктор отчетов.
    /// </summary>
    public interface ICustomReportSettingsWizardModel : IDisposable
    {
        /// <summary>
        /// Текущий шаг.
        /// </summary>
        ICustomReportSettingsStepModel CurrentStep { get; set; }
        /// <summary>
        /// Navigation state for the report wizard; NextStep and PreviousStep move through Steps.
        /// </summary>
        bool CanGoNextStep { get; }
        bool CanGoPreviousStep { get; }

        string Title { get; }

        /// <summary>
        /// Whether the user may leave the wizard without applying changes.
        /// </summary>
        bool CanCancelSettings { get; }

        /// <summary>
        /// Список всех шагов.
        /// </summary>
        IEnumerable<ICustomReportSettingsStepModel> Steps { get; }

        /// <summary>
        /// Move one step through Steps; check CanGoNextStep and CanGoPreviousStep before calling.
        /// </summary>
        void NextStep();
        void PreviousStep();
    }
}
