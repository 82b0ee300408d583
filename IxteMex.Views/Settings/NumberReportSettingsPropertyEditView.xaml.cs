/*
 * Code-behind for a number property editor view; the constructor only loads its markup.
 */
using Brarovo.Common.NumberValidation;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Settings
{
    public sealed partial class NumberReportSettingsPropertyEditView : View
    {
        public NumberReportSettingsPropertyEditView()
        {
            InitializeComponent();
        }
    }
}
