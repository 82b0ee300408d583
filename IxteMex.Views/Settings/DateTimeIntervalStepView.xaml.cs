/*
 * Code-behind for a step view; the constructor only loads its markup.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.Navigation;

namespace IxteMex.Views.Settings
{
    public sealed partial class DateTimeIntervalStepView : View
    {
        public DateTimeIntervalStepView()
        {
            InitializeComponent();
        }
    }
}
