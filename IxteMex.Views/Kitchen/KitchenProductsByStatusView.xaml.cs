/*
 * Unlike the sealed kitchen views, this View can be subclassed; construction only loads its XAML.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Kitchen
{
    public partial class KitchenProductsByStatusView : View
    {
        public KitchenProductsByStatusView()
        {
            InitializeComponent();
        }
    }
}
