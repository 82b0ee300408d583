/*
 * Code-behind for a settings wizard view that only loads its markup.
 */
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Settings
{
    public sealed partial class SettingsWizardView : View
    {
        public SettingsWizardView()
        {
            InitializeComponent();
        }
    }
}
