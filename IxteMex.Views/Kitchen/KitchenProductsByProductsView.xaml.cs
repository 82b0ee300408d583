/*
 * The constructor only calls InitializeComponent, so this class adds nothing beyond its XAML
 * markup and View.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Kitchen
{
    public sealed partial class KitchenProductsByProductsView : View
    {
        public KitchenProductsByProductsView()
        {
            InitializeComponent();
        }
    }
}
