/*
 * Code-behind whose constructor only loads the view's XAML content.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class DeliveryInfoView
    {
        public DeliveryInfoView()
        {
            InitializeComponent();
        }
    }
}
