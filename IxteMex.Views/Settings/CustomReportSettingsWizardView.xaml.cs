/*
 * Code-behind for a wizard view: it loads its markup and scrolls the properties pane back to the
 * top whenever the selected step changes.
 */
using IxteMex.Common.Ui.MvcFramework;
using System.Windows.Controls;

namespace IxteMex.Views.Settings
{
    public sealed partial class CustomReportSettingsWizardView : View
    {
        public CustomReportSettingsWizardView()
        {
            InitializeComponent();
        }

        private void StepsList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            propertiesScrollViewer.ScrollToHome();
        }
    }
}
