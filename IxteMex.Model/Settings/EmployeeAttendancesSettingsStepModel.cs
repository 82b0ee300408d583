/*
 * Exposes three yes/no options of an attendance report as bindable properties. Load fills them
 * from a settings entity and Save writes them back to one. The base class casts the untyped
 * settings it receives to IEmployeeAttendanceReportSettings and then calls these two overrides.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Settings
{
    /// <summary>
    /// The model passes itself as the first type argument so that the base class's Register lambdas
    /// are typed against this class.
    /// </summary>
    internal sealed class EmployeeAttendancesSettingsStepModel :
        SettingsStepModelBase<EmployeeAttendancesSettingsStepModel, IEmployeeAttendanceReportSettings>,
        IEmployeeAttendancesSettingsStepModel
    {
        /// <summary>
        /// Each flag is stored in its own dependency property, so a view bound to it sees changes
        /// made by Load as well as changes made by the user.
        /// </summary>
        public static readonly DependencyProperty IncludeOpenAttendancesProperty = Register<bool>(m => m.IncludeOpenAttendances);
        public static readonly DependencyProperty IncludeAttendancesOpenedBeforePeriodBeginProperty = Register<bool>(m => m.IncludeAttendancesOpenedBeforePeriodBegin);
        public static readonly DependencyProperty IncludeAttendancesClosedAfterPeriodEndProperty = Register<bool>(m => m.IncludeAttendancesClosedAfterPeriodEnd);

        /// <summary>
        /// The step's title and hint come from localized resources, and the base class keeps them
        /// as read-only Name and Hint.
        /// </summary>
        public EmployeeAttendancesSettingsStepModel() : base(ReportLocalResources.AdditionalSettings, ReportLocalResources.SpecifyAdditionalSettings)
        {
        }

        public bool IncludeOpenAttendances
        {
            get { return (bool) GetValue(IncludeOpenAttendancesProperty); }
            set { SetValue(IncludeOpenAttendancesProperty, value); }
        }

        public bool IncludeAttendancesOpenedBeforePeriodBegin
        {
            get { return (bool) GetValue(IncludeAttendancesOpenedBeforePeriodBeginProperty); }
            set { SetValue(IncludeAttendancesOpenedBeforePeriodBeginProperty, value); }
        }

        public bool IncludeAttendancesClosedAfterPeriodEnd
        {
            get { return (bool) GetValue(IncludeAttendancesClosedAfterPeriodEndProperty); }
            set { SetValue(IncludeAttendancesClosedAfterPeriodEndProperty, value); }
        }

        /// <summary>
        /// The entity must not be null, because every line here reads from it. Each flag is copied
        /// across one to one.
        /// </summary>
        protected override void Load(IEmployeeAttendanceReportSettings entity)
        {
            IncludeOpenAttendances = entity.IncludeOpenAttendances;
            IncludeAttendancesOpenedBeforePeriodBegin = entity.IncludeAttendancesOpenedBeforePeriodBegin;
            IncludeAttendancesClosedAfterPeriodEnd = entity.IncludeAttendancesClosedAfterPeriodEnd;
        }

        /// <summary>
        /// Writes the same three flags that Load reads, so a Load followed by a Save with no edits
        /// leaves the entity's values unchanged.
        /// </summary>
        protected override void Save(IEmployeeAttendanceReportSettings entity)
        {
            entity.IncludeOpenAttendances = IncludeOpenAttendances;
            entity.IncludeAttendancesOpenedBeforePeriodBegin = IncludeAttendancesOpenedBeforePeriodBegin;
            entity.IncludeAttendancesClosedAfterPeriodEnd = IncludeAttendancesClosedAfterPeriodEnd;
        }
    }
}
