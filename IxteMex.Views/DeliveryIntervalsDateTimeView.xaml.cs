/*
 * Code-behind whose constructor only loads the XAML-defined content of this view.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class DeliveryIntervalsDateTimeView
    {
        public DeliveryIntervalsDateTimeView()
        {
            InitializeComponent();
        }
    }
}
