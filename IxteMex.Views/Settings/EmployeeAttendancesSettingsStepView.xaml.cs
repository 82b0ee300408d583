/*
 * Code-behind for a settings step view that only loads its markup.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Settings
{
    public sealed partial class EmployeeAttendancesSettingsStepView : View
    {
        public EmployeeAttendancesSettingsStepView()
        {
            InitializeComponent();
        }
    }
}
