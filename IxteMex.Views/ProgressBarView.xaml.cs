/*
 * Code-behind that only loads the XAML for this view.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class ProgressBarView
    {
        public ProgressBarView()
        {
            InitializeComponent();
        }
    }
}
